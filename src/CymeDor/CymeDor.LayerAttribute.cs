using UnityEngine;

namespace CymeDor
{
    /// <summary>
    /// Grabs all unity's layers and display them as a dropdown menu
    /// </summary>
    public sealed class LayerAttribute : PropertyAttribute
    {
    }
}
