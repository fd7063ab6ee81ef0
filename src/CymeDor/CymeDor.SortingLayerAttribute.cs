using UnityEngine;

namespace CymeDor
{
    /// <summary>
    /// Grabs all unity's sorting layers and display them as a dropdown menu
    /// </summary>
    public sealed class SortingLayerAttribute : PropertyAttribute
    {
    }
}
