// Stand-in for CymeDor's SpriteTrail plug-in component: a plain component that draws nothing.
namespace CymeDor { public class SpriteTrail : UnityEngine.MonoBehaviour { } }
