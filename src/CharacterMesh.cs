using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Builds one skinned mesh from the character's look parts and recolours it by moving UVs across
/// palette, hair and skin tiles of the shared textures.
/// </summary>
public class CharacterMesh
{
    private GameAssetDB _assetDB;

    public CharacterMesh(GameAssetDB assetDB, Transform baseTransform)
    {
        _assetDB = assetDB;
        _baseTransform = baseTransform;
        LookParts = new List<CharacterLookPart>();
    }

    public Transform HeadSlot { get; private set; }
    public Transform RightHandSlot { get; private set; }
    public Transform LeftHandSlot { get; private set; }
    public Transform BoxSlot { get; private set; }

    public GameObject AnimatorObject { get; set; }
    public Animator Animator { get; set; }
    public SkinnedMeshRenderer Renderer { get; set; }
    public List<CharacterLookPart> LookParts { get; private set; }

    public uint CharacterType { get; set; }

    /// <summary>
    /// The 0-based index of the skin color currently applied to this character
    /// </summary>
    public ushort SkinColor { get; private set; }
    /// <summary>
    /// The 0-based index of the hair color currently applied to this character
    /// </summary>
    public ushort HairColor { get; private set; }
    /// <summary>
    /// The 0-based index of the color palette texture currently applied to this character
    /// </summary>
    public ushort ColorPalette { get; private set; }

    private Transform _baseTransform;
    // The hair UV shift applied since the look was built; a new look starts unshifted.
    private Vector2 _hairUVShift;

    /// <summary>
    /// Updates the UVs of this character to show new colors (skin color, hair color, and color palette)
    /// </summary>
    public void UpdateColors(ushort skinColor, ushort hairColor, ushort colorPalette)
    {
        ShiftUVs(skinColor, hairColor, colorPalette);
        SkinColor = skinColor;
        HairColor = hairColor;
        ColorPalette = colorPalette;
    }

    /// <summary>
    /// For each material on this character, determines what UVs the material is using and shifts them to the correct value
    /// based on the character's colors (skin color, hair color, and color palette)
    /// </summary>
    /// <param name="newSkinColor">The 0-based index of the new skin color</param>
    /// <param name="newHairColor">The 0-based index of the new hair color</param>
    /// <param name="newColorPalette">The 0-based index of the new color palette</param>
    private void ShiftUVs(ushort newSkinColor, ushort newHairColor, ushort newColorPalette)
    {
        // Offsets are applied relative to the currently stored colors, so SkinColor, HairColor and
        // ColorPalette must match what the mesh UVs show now, or the shift lands on the wrong
        // tile.
        int[] trianglesList = Renderer.sharedMesh.triangles;
        Vector2[] newUVs = Renderer.sharedMesh.uv;
        Vector2 hairUVOffset = new Vector2(.0625f, 0f);
        Vector2 skinOffset = new Vector2(0f, .125f);
        Vector2 paletteOffsetX = new Vector2(.5f, 0f);
        Vector2 paletteOffsetY = new Vector2(0f, 1f / 6f);
        Vector2 facewardHandOffset = new Vector2(.125f, 0f);

        //Get the current and new tile indexes of the new new color palette
        int currentPaletteRow = ColorPalette / 6;
        int currentPaletteCol = ColorPalette % 6;
        int newPaletteRow = newColorPalette / 6;
        int newPaletteCol = newColorPalette % 6;
        Vector2 hairShift = (((float)(newHairColor - 4)) * hairUVOffset) - (((float)(newSkinColor - 1)) * skinOffset);

        // Submesh order follows the renderer's material slots: 0 is the palette texture, 1 hair, 2
        // the skin-coloured hand part; any further slot is left as it is.
        for (int subMeshIndex = 0; subMeshIndex < Renderer.sharedMaterials.Length; subMeshIndex++)
        {
            //Get list of vertex indicies that belong to this submesh
            HashSet<int> submeshVertsList = new HashSet<int>();
            int submeshTriStartIndex = (int)Renderer.sharedMesh.GetIndexStart(subMeshIndex);
            int submeshTriEndIndex = submeshTriStartIndex + (int)Renderer.sharedMesh.GetIndexCount(subMeshIndex);
            for (int i = submeshTriStartIndex; i < submeshTriEndIndex; i++)
            {
                //Write it to the list of vertex indicies if we haven't already
                submeshVertsList.Add(trianglesList[i]);
            }

            //For all the vertices used in this submesh, adjust there UVs
            foreach (int v in submeshVertsList)
            {

                if (subMeshIndex == 0) //Clothes
                {
                    newUVs[v] += ((newPaletteRow - currentPaletteRow) * paletteOffsetX) + ((newPaletteCol - currentPaletteCol) * paletteOffsetY);
                }
                else if (subMeshIndex == 1) //Hair
                {
                    // Hair UVs move by both hair and skin index from hair 4 and skin 1: hair 6 with
                    // skin 3 moves U by 2 * 0.0625 = 0.125 and V by -2 * 0.125 = -0.25. Only the
                    // part not applied yet is added.
                    newUVs[v] += hairShift - _hairUVShift;
                }
                else if (subMeshIndex == 2)
                {
                    // Shifts by the difference between the new skin index and the current one.
                    newUVs[v] += (float)(newSkinColor - SkinColor) * facewardHandOffset;
                }
            }
        }

        _hairUVShift = hairShift;

        //Write the uvs back to the shared mesh per reference
        //https://docs.unity3d.com/6000.0/Documentation/ScriptReference/Mesh-uv.html
        Renderer.sharedMesh.uv = newUVs;
    }

    /// <summary>
    /// Creates a new look for this character. Sets this.Renderer to the new SkinnedMeshRenderer, and destroys
    /// OldMeshParent. Maintains animation progress from previous look
    /// </summary>
    public void CreateNewLook()
    {
        //Create baked armature
        GameObject newArmature;
        // The new armature is spawned at the origin and only moved onto the old animator's pose
        // further down, after the combined mesh has been bound.
        newArmature = Object.Instantiate(_assetDB.GetCharacterModel(CharacterType).Model, Vector3.zero, Quaternion.identity);
        Renderer = newArmature.GetComponentInChildren<SkinnedMeshRenderer>();

        List<Transform> bones = new List<Transform>();
        bones.AddRange(newArmature.GetComponentsInChildren<Transform>());
        // Relies on GetComponentsInChildren returning the root first and the mesh object last; a
        // change to the model hierarchy breaks this bone list.
        bones.RemoveAt(0); //Remove the armature root
        bones.RemoveAt(bones.Count - 1); //Remove the mesh, which was the last child

        SkinnedMeshRenderer baseSkinnedMeshRenderer = newArmature.GetComponentInChildren<SkinnedMeshRenderer>();

        //Create skinned mesh objects for every look part
        List<SkinnedMesh> flatMeshes = new List<SkinnedMesh>();
        for (int i = 0; i < LookParts.Count; i++)
        {
            // Slots ordered before Clothes hold rigid MeshFilter models, so they are skinned fully
            // to the head bone rather than carrying bones of their own.
            if (_assetDB.GetCharacterLookSlot(LookParts[i].Id) < EditorCharacterLookSlot.Clothes)
            {
                //Hat or Hair
                SkinnedMesh newSkinnedMesh = new SkinnedMesh();
                newSkinnedMesh.Mesh = LookParts[i].Model.GetComponent<MeshFilter>().sharedMesh; //New mesh
                newSkinnedMesh.Materials.AddRange(LookParts[i].Model.GetComponent<MeshRenderer>().sharedMaterials); //New materials
                newSkinnedMesh.Name = LookParts[i].AssetId; //New name
                newSkinnedMesh.SkinToSingleBone(bones.Find(x => x.name == "Head")); //Skin the whole mesh to the head bone
                flatMeshes.Add(newSkinnedMesh);
            }
            else
            {
                //Clothes, Face, or Held Item
                SkinnedMesh newSkinnedMesh = new SkinnedMesh();
                SkinnedMeshRenderer newModelRenderer = LookParts[i].Model.GetComponent<SkinnedMeshRenderer>();
                newSkinnedMesh.Bones.AddRange(newModelRenderer.bones); //New bones
                newSkinnedMesh.Mesh = newModelRenderer.sharedMesh; //New mesh
                newSkinnedMesh.Materials.AddRange(LookParts[i].Model.GetComponent<SkinnedMeshRenderer>().sharedMaterials); //New materials
                newSkinnedMesh.Name = LookParts[i].AssetId; //New name
                flatMeshes.Add(newSkinnedMesh);
            }
        }

        //Next, split flat meshes based on material
        //Then, combine them based on being held in the same material
        List<SkinnedMesh>[] subMeshList = GetSortedSubMeshes(flatMeshes);

        List<SkinnedMesh> finalList = new List<SkinnedMesh>();
        for (int i = 0; i < subMeshList.Length; i++)
        {
            if (subMeshList[i].Count > 0)
            {
                finalList.Add(CombineSkinnedMeshes(subMeshList[i], true));
            }
            else
            {
                // An empty placeholder keeps later groups on their own material slot.
                finalList.Add(new SkinnedMesh { Name = string.Empty });
            }
        }

        //Combine the per-material meshes into one mesh with a submesh per material
        SkinnedMesh _mainMesh = CombineSkinnedMeshes(finalList, false);
        // Each part brings its own copies of bones; these are merged and then remapped onto the
        // armature's transforms so that one rig drives every part.
        _mainMesh.SolveDuplicateBones();
        _mainMesh.FindBonesInRig(bones);
        _mainMesh.Mesh.name = _mainMesh.Name;

        baseSkinnedMeshRenderer.sharedMesh = _mainMesh.Mesh;
        baseSkinnedMeshRenderer.bones = _mainMesh.Bones.ToArray();
        baseSkinnedMeshRenderer.rootBone = bones.Find(x => x.name == "Root");

        //Transition from Mecanim to baked armature while maintaining animation state
        newArmature.transform.SetPositionAndRotation(AnimatorObject.transform.position, AnimatorObject.transform.rotation);
        newArmature.transform.parent = _baseTransform;

        // State is read before the old animator is destroyed and replayed at the same normalized
        // time, so the new look keeps its animation going without a jump.
        AnimatorStateInfo currentState = Animator.GetCurrentAnimatorStateInfo(0);
        GameObject.DestroyImmediate(AnimatorObject);
        AnimatorObject = newArmature;
        Animator = AnimatorObject.GetComponent<Animator>();
        Animator.Play(currentState.fullPathHash, layer: 0, normalizedTime: currentState.normalizedTime);

        //Reset the UVs to their defaults since we just reset the mesh
        SkinColor = (ushort)0;
        HairColor = (ushort)0;
        ColorPalette = (ushort)0;
        _hairUVShift = Vector2.zero;

        //Find various transforms/slots within the character model that the game can use
        BoxSlot = newArmature.transform.Find("Root/Box");
        HeadSlot = bones.Find(x => x.name == "Head");
        LeftHandSlot = bones.Find(x => x.name == "Hand_L");
        RightHandSlot = bones.Find(x => x.name == "Hand_R");
    }

    /// <summary>
    /// Takes a list of skinned mesh objects and separates them based on their materials. 
    /// Returns a set of lists of SkinnedMeshes. Each list contains skinned mesh objects that all use the same material,
    /// and the sets are organized based on the material slot of the character's renderer. 
    /// For example, arr[0] contains a list of parts that use the color palette texture
    /// </summary>
    private List<SkinnedMesh>[] GetSortedSubMeshes(List<SkinnedMesh> skinnedMeshes)
    {
        List<SkinnedMesh> subMeshes = new List<SkinnedMesh>();

        //Go through given skinned meshes, split them up between entries based on material usage
        for (int i = 0; i < skinnedMeshes.Count; i++)
        {
            if (skinnedMeshes[i].Materials.Count > 1)
            {
                //There are multiple materials, split them (splitting a mesh with multiple materials into submeshes)
                foreach (Material m in skinnedMeshes[i].Materials)
                {
                    subMeshes.Add(GetSubMesh(skinnedMeshes[i], m));
                }
            }
            else
            {
                //Otherwise, it's fine to just add it - there's only 1 submesh
                subMeshes.Add(skinnedMeshes[i]);
            }
        }

        //Now, reorganize and sort all the submeshes by material
        List<SkinnedMesh>[] materialSkinnedMeshList = new List<SkinnedMesh>[3];
        for (int i = 0; i < 3; i++)
        {
            materialSkinnedMeshList[i] = new List<SkinnedMesh>();
        }

        for (int subMeshIndex = 0; subMeshIndex < subMeshes.Count; subMeshIndex++)
        {
            if (subMeshes[subMeshIndex].Materials[0] == Renderer.sharedMaterials[0])
            {
                materialSkinnedMeshList[0].Add(subMeshes[subMeshIndex]);
            }

            if (subMeshes[subMeshIndex].Materials[0] == Renderer.sharedMaterials[1])
            {
                materialSkinnedMeshList[1].Add(subMeshes[subMeshIndex]);
            }

            if (subMeshes[subMeshIndex].Materials[0] == Renderer.sharedMaterials[2])
            {
                materialSkinnedMeshList[2].Add(subMeshes[subMeshIndex]);
            }
        }
        return materialSkinnedMeshList;
    }

    /// <summary>
    /// Takes a Skinned Mesh composed of multiple submeshes and extracts the submesh that uses the given material.
    /// </summary>
    /// <returns>A new SkinnedMesh with a subset of the vertex data of the given one</returns>
    public SkinnedMesh GetSubMesh(SkinnedMesh skinnedMesh, Material material)
    {
        // Rebuilds a standalone mesh holding only one submesh's vertices, with vertex and bone
        // indices renumbered compactly and the other channels copied across.
        Mesh mesh = skinnedMesh.Mesh;
        // If the material is not on this part the index is -1.
        int subMeshIndex = skinnedMesh.Materials.IndexOf(material);
        SkinnedMesh newSkinnedMesh = new SkinnedMesh(); //Submesh is the output
        Mesh newMesh = new Mesh();
        List<Matrix4x4> newBindPoses = new List<Matrix4x4>(); //Bind poses for skinnedmesh-relative bone world positions

        //Get vertex info for the old mesh
        Vector3[] vertices = mesh.vertices;
        BoneWeight[] boneWeights = mesh.boneWeights;
        Vector2[] uvArray = mesh.uv;
        Color32[] colorArray = mesh.colors32;
        int[] trianglesList = mesh.triangles;
        Vector3[] normals = mesh.normals;
        Vector4[] tangents = mesh.tangents;

        //Get the old submesh list
        int[] oldSubMesh = mesh.GetIndices(subMeshIndex);

        //Get the new submesh vertex count & vertex indicies in order
        HashSet<int> submeshVertsList = new HashSet<int>();
        int submeshTriStartIndex = (int)mesh.GetIndexStart(subMeshIndex);
        int submeshEndIndex = submeshTriStartIndex + (int)mesh.GetIndexCount(subMeshIndex);
        for (int i = submeshTriStartIndex; i < submeshEndIndex; i++)
        {
            //Write it to the list of vertex indicies if we haven't already
            submeshVertsList.Add(trianglesList[i]);
        }
        int submeshVertCount = submeshVertsList.Count;
        //Create the new vertex array
        Vector3[] newVertices = new Vector3[submeshVertCount];
        int currentVertIndex = 0;

        //Create the dictionaries for reording the vertices
        Dictionary<int, int> newToOldVert = new Dictionary<int, int>();
        Dictionary<int, int> oldToNewVert = new Dictionary<int, int>();

        // Walking the set in one order to fill both maps keeps the new-to-old and old-to-new maps
        // inverse to each other.
        foreach (int v in submeshVertsList)
        {
            newToOldVert.Add(currentVertIndex, v);
            oldToNewVert.Add(v, currentVertIndex);
            newVertices[currentVertIndex] = vertices[v];
            currentVertIndex++;
        }

        //Reorder vertices (using goofy way to reorder array:
        //https://forum.unity.com/threads/sort-vertices-via-triangles-array.1194466/#post-7707934 )
        //Create the new submesh list
        int[] newTriangles = new int[mesh.GetIndexCount(subMeshIndex)];
        for (uint i = 0; i < newTriangles.Length; i++)
        {
            newTriangles[i] = oldToNewVert[oldSubMesh[i]];
        }

        //Create the new array of bone weights
        BoneWeight[] newBoneWeights = new BoneWeight[submeshVertCount];

        //Create the new uv array
        Vector2[] newUvArray = new Vector2[submeshVertCount];

        //Create the new colors
        Color32[] newColorArray = new Color32[submeshVertCount];

        //Create new normals and tangents
        Vector3[] newNormals = new Vector3[submeshVertCount];
        Vector4[] newTangents = new Vector4[submeshVertCount];

        //Fill in entries in the new bone weights and uv arrays from the old ones based off the reordering dictionary
        for (int i = 0; i < submeshVertCount; i++)
        {
            newBoneWeights[i] = boneWeights[newToOldVert[i]];
            newUvArray[i] = uvArray[newToOldVert[i]];
            // Meshes without vertex colours return an empty array; those vertices default to
            // white.
            if (colorArray.Length > newToOldVert[i])
            {
                newColorArray[i] = colorArray[newToOldVert[i]];
            }
            else
            {
                newColorArray[i] = Color.white;
            }
            newNormals[i] = normals[newToOldVert[i]];
            newTangents[i] = tangents[newToOldVert[i]];
        }

        //Reorder bone weights
        //Create list for immediately referenced bones (that the vertices here are directly weighted to)
        HashSet<int> vertBoneList = new HashSet<int>();
        Dictionary<int, int> newToOldBone = new Dictionary<int, int>();
        //Create the list of immediately referenced bones and reassign indicies to the weights
        for (int i = 0; i < newBoneWeights.Length; i++)
        {
            vertBoneList.Add(newBoneWeights[i].boneIndex0);
            vertBoneList.Add(newBoneWeights[i].boneIndex1);
            vertBoneList.Add(newBoneWeights[i].boneIndex2);
            vertBoneList.Add(newBoneWeights[i].boneIndex3);
        }

        //Create the new bone weights
        int boneIndex = 0;
        Dictionary<int, int> oldToNewBone = new Dictionary<int, int>();
        Transform[] newBones = new Transform[vertBoneList.Count];
        foreach (int b in vertBoneList)
        {
            oldToNewBone.Add(b, boneIndex);
            newBones[boneIndex] = skinnedMesh.Bones[b];
            boneIndex++;
        }
        //Fill in the bone weights array based on the reordering dictionary
        for (int i = 0; i < submeshVertCount; i++)
        {
            BoneWeight workingWeight = newBoneWeights[i];
            workingWeight.boneIndex0 = oldToNewBone[workingWeight.boneIndex0];
            workingWeight.boneIndex1 = oldToNewBone[workingWeight.boneIndex1];
            workingWeight.boneIndex2 = oldToNewBone[workingWeight.boneIndex2];
            workingWeight.boneIndex3 = oldToNewBone[workingWeight.boneIndex3];
            newBoneWeights[i] = workingWeight;
        }

        //Initialize new bind poses, all other channels
        for (int i = 0; i < newBones.Length; i++)
        {
            // Bind poses are taken from the bones' current world pose, so this must run while the
            // source model is in its bind pose.
            newBindPoses.Add(newBones[i].worldToLocalMatrix);
        }
        newMesh.vertices = newVertices;
        newMesh.SetTriangles(newTriangles, 0); //Only relevant submesh
        newMesh.boneWeights = newBoneWeights;
        newMesh.bindposes = newBindPoses.ToArray();
        newMesh.uv = newUvArray;
        newMesh.colors32 = newColorArray;
        newMesh.normals = newNormals;
        newMesh.tangents = newTangents;
        newMesh.name = mesh.name;
        //Set up all the SkinnedMesh stuff
        newSkinnedMesh.Mesh = newMesh;
        newSkinnedMesh.Materials = new List<Material>
        {
            material
        };
        newSkinnedMesh.Bones = newBones.ToList();
        newSkinnedMesh.Name = mesh.name + "_" + subMeshIndex;

        return newSkinnedMesh;
    }

    /// <summary>
    /// With flatten, the meshes are merged into one submesh under the first mesh's materials;
    /// without it, each input becomes its own submesh, in list order, up to three.
    /// </summary>
    private SkinnedMesh CombineSkinnedMeshes(List<SkinnedMesh> skinnedMeshes, bool flatten)
    {
        SkinnedMesh combination = new SkinnedMesh();
        int boneStartIndex = 0;
        int vertStartIndex = 0;
        int subMeshIndex = 1;

        //Assign submeshes based on material usages later on; islands are expected
        if (flatten == false)
        {
            combination.Mesh.subMeshCount = 3;
        }

        int combinedBones = 0;
        int combinedVerts = 0;
        for (int i = 0; i < skinnedMeshes.Count; i++)
        {
            combinedBones += skinnedMeshes[i].Bones.Count;
            combinedVerts += skinnedMeshes[i].Mesh.vertexCount;
        }

        //Create large lists
        List<Transform> newBonesList = new List<Transform>(combinedBones);
        List<BoneWeight> newBoneWeightList = new List<BoneWeight>(combinedVerts);
        List<Vector3> newVertices = new List<Vector3>(combinedVerts);
        List<int> newTrianglesList = new List<int>(combinedVerts * 3);
        List<Vector2> newUvArray = new List<Vector2>(combinedVerts);
        List<Vector4> newTangents = new List<Vector4>(combinedVerts);
        List<Vector3> newNormals = new List<Vector3>(combinedVerts);

        for (int i = 0; i < skinnedMeshes.Count; i++)
        {
            newVertices.AddRange(skinnedMeshes[i].Mesh.vertices);
            newTangents.AddRange(skinnedMeshes[i].Mesh.tangents);
            newNormals.AddRange(skinnedMeshes[i].Mesh.normals);
            newBonesList.AddRange(skinnedMeshes[i].Bones);

            //Get trianges/weight lists
            int[] trianglesList = skinnedMeshes[i].Mesh.triangles;
            BoneWeight[] boneWeights = skinnedMeshes[i].Mesh.boneWeights;
            for (int j = 0; j < boneWeights.Length; j++)
            {
                //Apply the offset to the bone indicies
                boneWeights[j].boneIndex0 += boneStartIndex;
                boneWeights[j].boneIndex1 += boneStartIndex;
                boneWeights[j].boneIndex2 += boneStartIndex;
                boneWeights[j].boneIndex3 += boneStartIndex;

                //Add to the list
                newBoneWeightList.Add(boneWeights[j]);
            }
            boneStartIndex += skinnedMeshes[i].Bones.Count;

            //Assign verts differently if we're flattening to a single bone
            if (flatten == true)
            {
                for (int j = 0; j < trianglesList.Length; j++)
                {
                    newTrianglesList.Add(trianglesList[j] + vertStartIndex);
                }

                vertStartIndex += skinnedMeshes[i].Mesh.vertexCount;
            }
            else
            {
                for (int j = 0; j < trianglesList.Length; j++)
                {
                    trianglesList[j] += vertStartIndex;
                }

                vertStartIndex += skinnedMeshes[i].Mesh.vertexCount;

                //Set the submesh
                combination.Mesh.SetVertices(newVertices);
                // Bounds recalculation is skipped per submesh.
                combination.Mesh.SetTriangles(trianglesList, subMeshIndex - 1, false);
            }

            newUvArray.AddRange(skinnedMeshes[i].Mesh.uv);
            subMeshIndex++;
        }

        //Assign all vertices and triangles
        if (flatten == true)
        {
            combination.Mesh.vertices = newVertices.ToArray();
            combination.Mesh.triangles = newTrianglesList.ToArray();
        }

        // The name is built from the first part's name up to its first underscore, so an empty
        // list throws here.
        combination.Name = skinnedMeshes[0].Name.Split('_')[0] + "_combinedmesh";
        combination.Bones = newBonesList;
        combination.Materials = skinnedMeshes[0].Materials;
        combination.Mesh.boneWeights = newBoneWeightList.ToArray();
        combination.Mesh.uv = newUvArray.ToArray();
        combination.Mesh.tangents = newTangents.ToArray();
        combination.Mesh.normals = newNormals.ToArray();

        return combination;
    }
}
