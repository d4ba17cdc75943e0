// Stand-in for Anima2D's SpriteMeshInstance, a renderer part: it keeps its sorting order and color.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMeshInstance : MonoBehaviour
    {
        public int sortingOrder;
        public Color color = Color.white;
    }
}
