/*
 * Pairs a root transform with a map from each of its renderers to that renderer's material array,
 * for MaterialHelper.RestoreMaterials to reapply later.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialBackup
{
    public Transform target;
    public Dictionary<Renderer, Material[]> materialLinkage;

    public MaterialBackup(Transform target)
    {
        this.target = target;
        this.materialLinkage = MaterialHelper.MakeMaterialBackups(target);
    }

    public MaterialBackup(Transform target, Dictionary<Renderer, Material[]> materialLinkage)
    {
        this.target = target;
        this.materialLinkage = materialLinkage;
    }
}
