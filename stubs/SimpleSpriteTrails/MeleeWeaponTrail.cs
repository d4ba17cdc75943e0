// Stand-in for SimpleSpriteTrails' MeleeWeaponTrail, a renderer part: Build marks it built.
using UnityEngine;

namespace Assets.SimpleSpriteTrails.Scripts
{
    public class MeleeWeaponTrail : MonoBehaviour
    {
        public bool built;
        public void Build() { built = true; }
    }
}
