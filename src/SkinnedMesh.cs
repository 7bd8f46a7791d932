using System.Collections.Generic;
using UnityEngine;
 
/// <summary>
/// Holds a mesh with its bone list and materials so its bones can be merged by name or rebound onto
/// another rig.
/// </summary>
public class SkinnedMesh
{
    public SkinnedMesh()
    {
        Mesh = new Mesh();
        Bones = new List<Transform>();
        Materials = new List<Material>();
    }
     
    public Mesh Mesh { get; set;}
    public List<Transform> Bones { get; set; }
    public List<Material> Materials { get; set; }
    public string Name { get; set; }
     
    /// <summary>
    /// Every vertex gets full weight on bone index 0. Bones is replaced by that single bone so
    /// index 0 refers to it, and the old bone list is dropped.
    /// </summary>
    public void SkinToSingleBone(Transform bone)
    {
        // Setting bone weights to vertex, so they are totally skinned to only that particular bone
        var weights = new BoneWeight[Mesh.vertexCount];
        var bw = new BoneWeight();
        bw.boneIndex0 = 0;
        bw.weight0 = 1f;
        for (int i = 0; i < weights.Length; i++)
        {
            weights[i] = bw;
        }
         
        Mesh.boneWeights = weights;
        Bones = new List<Transform> { bone };
    }
     
    // If two bones have same name - the animation would map onto the last, whereas weights were assigned to the first one
    public void SolveDuplicateBones()
    {
        // Bone remapping:
        var originalBones = new List<Transform>();
        // Maps each old bone index to its index in originalBones. For example, bones [A, B, A, C]
        // give remap [0, 1, 0, 2] and bones [A, B, C].
        var remapBones = new int[Bones.Count];
        for (int i = 0; i < Bones.Count; i++)
        {
            remapBones[i] = i; // By default the mapping is the same
        }
         
        for (int i = 0; i < Bones.Count; i++)
        {
            // Bones are matched by name, and the first bone with a name is the one kept.
            var originalIndex = originalBones.FindIndex(x => x.name == Bones[i].name);
             
            if (originalIndex != -1)
            {
                // Bone duplicate: Solve weight and add it to a "remap" variable to solve triangle problems
                // Normalize the remapping to compensate the destroyed bone
                remapBones[i] = originalIndex;
                // Each dropped duplicate shifts every later bone down by one slot.
                for (int r = i + 1; r < remapBones.Length; r++)
                {
                    remapBones[r]--;
                }
            }
            else
            {
                originalBones.Add(Bones[i]);
            }
        }
     
        // Solve the boneweights and triangle weights:
        var boneWeights = Mesh.boneWeights;
        var remappedWeights = new BoneWeight[boneWeights.Length];
        // Only the bone indices change. Weights are copied as they are.
        for (int w = 0; w < remappedWeights.Length; w++)
        {
            remappedWeights[w].boneIndex0 = remapBones[boneWeights[w].boneIndex0];
            remappedWeights[w].boneIndex1 = remapBones[boneWeights[w].boneIndex1];
            remappedWeights[w].boneIndex2 = remapBones[boneWeights[w].boneIndex2];
            remappedWeights[w].boneIndex3 = remapBones[boneWeights[w].boneIndex3];
             
            remappedWeights[w].weight0 = boneWeights[w].weight0;
            remappedWeights[w].weight1 = boneWeights[w].weight1;
            remappedWeights[w].weight2 = boneWeights[w].weight2;
            remappedWeights[w].weight3 = boneWeights[w].weight3;
        }
        Mesh.boneWeights = remappedWeights;
        Bones = originalBones;
    }
     
    /// <summary>
    /// Every bone name must exist in rigBones. Otherwise Find returns null and the bindpose line
    /// throws. The rig's current world-to-local matrices become the bindposes, so the rig's pose at
    /// call time is taken as the bind pose.
    /// </summary>
    public void FindBonesInRig(List<Transform> rigBones)
    {
        var newBones = new Transform[Bones.Count];
        var bindPoses = new Matrix4x4[Bones.Count];
        for (int i = 0; i < Bones.Count; i++)
        {
            newBones[i] = rigBones.Find(x => x.name == Bones[i].name);
            bindPoses[i] = newBones[i].worldToLocalMatrix;
        }
         
        // Attaching the new rig to the skinnedMeshRenderer and assigning the bindposes of the mesh
        // According to the same order of the bones that live in the mesh
        Bones.Clear();
        // Order is kept so the bone indices already stored in the vertex weights stay valid.
        Bones.AddRange(newBones);
        Mesh.bindposes = bindPoses;
    }
}
