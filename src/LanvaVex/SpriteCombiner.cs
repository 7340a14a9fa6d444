/*
 * Component that stores one combined mesh beside a required MeshRenderer and MeshFilter.
 */
using UnityEngine;

namespace LanvaVex
{
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(MeshFilter))]
    public class SpriteCombiner : MonoBehaviour
    {
        public Mesh CombinedMesh;
    }
}
