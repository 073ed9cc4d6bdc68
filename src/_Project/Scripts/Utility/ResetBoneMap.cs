/*
 * Rebinds this object's skinned mesh to the original object's mesh, reordering its own bones by
 * name to match the original's bone order.
 */
using UnityEngine;

public class ResetBoneMap : MonoBehaviour
{
    public GameObject original;
    internal SkinnedMeshRenderer skin;
    void Awake()
    {
    }
    void Start()
    {
        SkinnedMeshRenderer skinned = GetComponent<SkinnedMeshRenderer>();
        SkinnedMeshRenderer source = original.GetComponent<SkinnedMeshRenderer>();
        SkinnedMeshRenderer local_skin = GetComponent<SkinnedMeshRenderer>();

        Transform[] boneList = new Transform[source.bones.Length];
        int y = 0;
        foreach (Transform tempBone in source.bones)
        {
            int x = 0;

            // x stops advancing at the first bone with the same name, so that bone is used. A
            // source bone with no match leaves a null slot.
            foreach (Transform tempBone2 in skinned.bones)
            {
                if (tempBone2.name == tempBone.name)
                {
                    boneList[y] = skinned.bones[x];
                }
                else
                {
                    x++;
                }
            }
            y++;
        }

        skinned.sharedMesh = source.sharedMesh;
        skinned.bones = boneList;

    }

}
