/*
 * Exposes the private static m_this through a read-only Instance property.
 */
using UnityEngine;

using Prime31;

public class StoreKitEventListener : MonoBehaviour
{
    private static StoreKitEventListener m_this;

    public static StoreKitEventListener Instance
    {
        get
        {
            return m_this;
        }
    }
}
