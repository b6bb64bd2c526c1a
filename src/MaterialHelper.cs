using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class MaterialHelper
{
    /// <summary>
    /// Overwrites materials slot by slot on every mesh renderer. Example: a renderer with 3 slots
    /// and 2 replacements gets slots 0 and 1 replaced and keeps slot 2. Extra replacements beyond a
    /// renderer's slot count are ignored.
    /// </summary>
    internal static void ChangeMaterials(Transform transform, Material[] replaceMaterials)
    {
        Renderer[] allRenderers = MaterialHelper.GetAllRenderers(transform);
        foreach (Renderer renderer in allRenderers)
        {
            Material[] materials = new Material[renderer.materials.Length];
            int length = Mathf.Min(renderer.materials.Length, replaceMaterials.Length);
            for (int index = 0; index < length; ++index)
                materials[index] = replaceMaterials[index];
            if (renderer.materials.Length > replaceMaterials.Length)
            {
                for (int index = length; index < renderer.materials.Length; ++index)
                    materials[index] = renderer.materials[index];
            }

            renderer.materials = materials;
        }
    }

    /// <summary>
    /// getShaderTextureABAB holds pairs: shader name, then that shader's texture property. Each
    /// non-excluded slot gets the template material, and the texture from the first matching pair
    /// is copied into setTextureProperty. Returns every assigned material, excluded ones included,
    /// in renderer order. Returns null on invalid arguments.
    /// </summary>
    public static Material[] ChangeMaterials(
        Transform target,
        Material material,
        string[] getShaderTextureABAB,
        string setTextureProperty,
        bool makeMaterialCopy = true,
        string[] excludeShaderNames = null)
    {
        if (getShaderTextureABAB == null || getShaderTextureABAB.Length % 2 != 0)
        {
            Debug.Log((object) "getShaderTextureABAB is NULL or getShaderTextureABAB.Length isn't an even number");
            return null;
        }

        if (setTextureProperty == null || setTextureProperty == string.Empty)
        {
            Debug.Log((object) "setTextureProperty not set!");
            return null;
        }

        List<Material> materialList = new List<Material>();
        Renderer[] allRenderers = MaterialHelper.GetAllRenderers(target);
        foreach (Renderer renderer in allRenderers)
        {
            Material[] materials = new Material[renderer.materials.Length];
            int index1 = renderer.materials.Length;
            while (--index1 > -1)
            {
                Material material1 = renderer.materials[index1];
                // BinarySearch only finds names reliably when excludeShaderNames is sorted with
                // the default string ordering.
                if (excludeShaderNames != null &&
                    Array.BinarySearch<string>(excludeShaderNames, material1.shader.name) > -1)
                {
                    materials[index1] = material1;
                }
                else
                {
                    // Without a copy, every replaced slot shares one instance, so the texture set
                    // by the last processed slot is what all of them show.
                    Material material2 = !makeMaterialCopy ? material : UnityEngine.Object.Instantiate(material);
                    Texture texture = (Texture) null;
                    for (int index2 = 0; index2 < getShaderTextureABAB.Length; index2 += 2)
                    {
                        if (material1.shader.name == getShaderTextureABAB[index2])
                        {
                            texture = material1.GetTexture(getShaderTextureABAB[index2 + 1]);
                            break;
                        }
                    }

                    // If no pair matches this shader, the template's own texture stays.
                    if (texture != (UnityEngine.Object) null)
                        material2.SetTexture(setTextureProperty, texture);
                    materials[index1] = material2;
                }
            }

            renderer.materials = materials;
            materialList.AddRange((IEnumerable<Material>)materials);
        }

        return materialList.ToArray();
    }

    public static Dictionary<Renderer, Material[]> MakeMaterialBackups(Transform target)
    {
        Renderer[] allRenderers = MaterialHelper.GetAllRenderers(target);
        Dictionary<Renderer, Material[]> dictionary = new Dictionary<Renderer, Material[]>(allRenderers.Length);
        foreach (Renderer renderer in allRenderers)
            dictionary.Add(renderer, renderer.materials);
        return dictionary;
    }

    public static void RestoreMaterials(MaterialBackup backup)
    {
        foreach (KeyValuePair<Renderer, Material[]> keyValuePair in backup.materialLinkage)
        {
            // Renderers destroyed since the backup compare equal to null through Unity's
            // overloaded operator and are skipped.
            if (keyValuePair.Key != (UnityEngine.Object) null)
                keyValuePair.Key.materials = keyValuePair.Value;
        }
    }

    /// <summary>
    /// Includes inactive children. MeshRenderers are always collected; particle, trail and line
    /// renderers only when requested.
    /// </summary>
    public static Renderer[] GetAllRenderers(
        Transform from,
        List<Transform> exeptions = null,
        bool addParticleSystems = false,
        bool addTrailRenderers = false,
        bool addLineRenderers = false)
    {
        List<Renderer> collection = new List<Renderer>();
        MeshRenderer[] componentsInChildren = from.GetComponentsInChildren<MeshRenderer>(true);
        collection.AddRange((IEnumerable<Renderer>) componentsInChildren);
        if (addParticleSystems)
            collection.AddRange((IEnumerable<Renderer>)from.GetComponentsInChildren<ParticleSystemRenderer>(true));
        if (addTrailRenderers)
            collection.AddRange((IEnumerable<Renderer>) from.GetComponentsInChildren<TrailRenderer>(true));
        if (addLineRenderers)
            collection.AddRange((IEnumerable<Renderer>)from.GetComponentsInChildren<LineRenderer>(true));
        if (exeptions != null)
            collection.RemoveAll(renderer => exeptions.Exists(exeption => renderer.transform.IsChildOf(exeption)));
        return collection.ToArray();
    }

    public static Material[] GetAllMaterials(
        GameObject from,
        List<Transform> exeptions = null,
        bool addParticleSystems = false,
        bool addTrailRenderers = false,
        bool addLineRenderers = false)
    {
        Renderer[] allRenderers = MaterialHelper.GetAllRenderers(from.transform, exeptions, addParticleSystems,
            addTrailRenderers, addLineRenderers);
        List<Material> materialList = new List<Material>();
        foreach (Renderer renderer in allRenderers)
        {
            // Uses sharedMaterials, so changes made through the result affect the material assets
            // and every object using them.
            if (renderer.sharedMaterials != null && renderer.sharedMaterials.Length > 0)
                materialList.AddRange((IEnumerable<Material>) renderer.sharedMaterials);
            else if (renderer.sharedMaterial != (UnityEngine.Object) null)
                materialList.Add(renderer.sharedMaterial);
        }

        return materialList.ToArray();
    }

    public static void SetGameObjectColor(GameObject gameObject, Color color, string shaderName = null)
    {
        if (gameObject == (UnityEngine.Object) null)
            return;
        Shader shader = (Shader) null;
        // Shader.Find returns null for an unknown name, and the materials then keep their current
        // shader.
        if (shaderName != null && shaderName != string.Empty)
            shader = Shader.Find(shaderName);
        Material[] allMaterials = MaterialHelper.GetAllMaterials(gameObject);
        foreach (Material material in allMaterials)
        {
            if (shader != (UnityEngine.Object) null)
                material.shader = shader;
            material.color = color;
        }
    }

    /// <summary>
    /// u is the angle around the axis through origin along up, divided by 180. v is the distance
    /// along that axis. Both are rescaled to 0..1 afterwards.
    /// </summary>
    public static void mapUV_Cylindrical(
        GameObject target,
        Vector3 origin,
        Vector3 up,
        bool assignToUV2 = true)
    {
        up.Normalize();
        Vector3 from = Vector3.right;
        // The reference direction for angles must be perpendicular to up; the cross product with
        // world up gives one unless up lies along world up.
        if (up != Vector3.up && up != Vector3.down)
            from = Vector3.Cross(up, Vector3.up);
        MeshFilter[] componentsInChildren = target.GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter meshFilter in componentsInChildren)
        {
            Mesh mesh = (Mesh) null;
            // In play mode .mesh writes into a per-object instance. In edit mode the shared mesh
            // asset itself is modified.
            if (Application.isPlaying)
                mesh = meshFilter.mesh;
            else
                mesh = meshFilter.sharedMesh;
            Vector3[] vertices = mesh.vertices;
            Vector2[] uvs = new Vector2[vertices.Length];
            Transform transform = meshFilter.transform;
            int length = uvs.Length;
            while (--length > -1)
            {
                Vector3 vector3_1 = transform.TransformPoint(vertices[length]);
                Vector3 vector3_2 = vector3_1 - origin;
                Vector3 vector3_3 = MaterialHelper.ProjectVector(vector3_2, up);
                Vector3 v2 = origin + vector3_3;
                Vector3 a = vector3_1 - v2;
                float magnitude = vector3_3.magnitude;
                // Vector3.Angle is unsigned (0..180), so points mirrored across the reference
                // direction get the same u. Example: 90° gives 0.5 before normalization.
                float num = Vector3.Angle(a, from);
                uvs[length] = new Vector2(num / 180f, magnitude);
            }

            MaterialHelper.NormalizeUVMap(uvs);
            if (assignToUV2)
                mesh.uv2 = uvs;
            else
                mesh.uv = uvs;
        }
    }

    /// <summary>
    /// Works on local vertex positions, so the sphere is centred on each mesh's own pivot.
    /// </summary>
    public static void mapUV_Spherical(GameObject target, bool assignToUV2 = true)
    {
        MeshFilter[] componentsInChildren = target.GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter meshFilter in componentsInChildren)
        {
            Mesh mesh = (Mesh) null;
            if (Application.isPlaying)
                mesh = meshFilter.mesh;
            else
                mesh = meshFilter.sharedMesh;
            Vector3[] vertices = mesh.vertices;
            Vector2[] uvs = new Vector2[vertices.Length];
            int length = uvs.Length;
            while (--length > -1)
            {
                Vector3 vector3 = vertices[length].normalized;
                Vector2 zero = Vector2.zero;
                // Atan2 spans -π..π and maps to x 0..1. Acos spans 0..π and maps to y 0..1.
                // Example: local (1,0,0) gives x 0.75; (0,1,0) gives y 0; (0,-1,0) gives y 1.
                zero.x = (Mathf.Atan2(vector3.x, vector3.z) + Mathf.PI) / Mathf.PI / 2f;
                zero.y = (Mathf.Acos(vector3.y) + Mathf.PI) / Mathf.PI - 1f;
                uvs[length] = new Vector2(zero.x, zero.y);
            }

            MaterialHelper.NormalizeUVMap(uvs);
            if (assignToUV2)
                mesh.uv2 = uvs;
            else
                mesh.uv = uvs;
        }
    }

    public static void mapUV_Planar(
        GameObject target,
        Vector3 origin,
        Vector3 forward,
        float rotationZ,
        bool assignToUV2 = true)
    {
        Quaternion quaternion = Quaternion.LookRotation(forward, Vector3.up);
        // rotationZ is in degrees. At 0 the vector is the look rotation's right axis, at 90 its
        // forward axis.
        Vector3 vector3_1 = new Vector3(Mathf.Cos(rotationZ * ((float)Math.PI / 180f)), 0.0f,
            Mathf.Sin(rotationZ * ((float)Math.PI / 180f)));
        Vector3 vector3_2 = quaternion * vector3_1;
        Vector3 vector3_3 = Vector3.Cross(forward, vector3_2);
        forward.Normalize();
        vector3_3.Normalize();
        vector3_2.Normalize();
        // Draws the three axes in the Scene view for 20 seconds as a visual check.
        Debug.DrawRay(origin, forward, Color.red, 20f);
        Debug.DrawRay(origin, vector3_3, Color.green, 20f);
        Debug.DrawRay(origin, vector3_2, Color.white, 20f);
        MeshFilter[] componentsInChildren = target.GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter meshFilter in componentsInChildren)
        {
            Mesh mesh = (Mesh) null;
            if (Application.isPlaying)
                mesh = meshFilter.mesh;
            else
                mesh = meshFilter.sharedMesh;
            Vector3[] vertices = mesh.vertices;
            Vector2[] uvs = new Vector2[vertices.Length];
            Transform transform = meshFilter.transform;
            int length = uvs.Length;
            while (--length > -1)
            {
                Vector3 vector3_4 = transform.TransformPoint(vertices[length]);
                Vector3 vector3_5 = vector3_4 - origin;
                Vector3 vector3_6 = MaterialHelper.ProjectVector(vector3_5, forward);
                Vector3 v2 = origin + vector3_6;
                Vector3 projection = vector3_4 - v2;
                Vector3 normalized1 = MaterialHelper.ProjectVector(projection, vector3_2);
                Vector3 normalized2 = MaterialHelper.ProjectVector(projection, vector3_3);
                float magnitude = normalized1.magnitude;
                float magnitude2 = normalized2.magnitude;
                uvs[length] = new Vector2(magnitude, magnitude2);
            }

            MaterialHelper.NormalizeUVMap(uvs);
            if (assignToUV2)
                mesh.uv2 = uvs;
            else
                mesh.uv = uvs;
        }
    }

    /// <summary>
    /// Rescales each axis independently from its min..max to 0..1. Example: x values 2..6 put 4 at
    /// 0.5. If all values on an axis are equal, the range is 0 and the division yields NaN.
    /// </summary>
    private static void NormalizeUVMap(Vector2[] uvs)
    {
        float num1 = float.MaxValue;
        float num2 = float.MaxValue;
        float num3 = float.MinValue;
        float num4 = float.MinValue;
        int index = uvs.Length;
        while (--index > -1)
        {
            Vector2 uv = uvs[index];
            num1 = Mathf.Min(num1, uv.x);
            num2 = Mathf.Min(num2, uv.y);
            num3 = Mathf.Max(num3, uv.x);
            num4 = Mathf.Max(num4, uv.y);
        }

        float num5 = num3 - num1;
        float num6 = num4 - num2;
        index = uvs.Length;
        while (--index > -1)
        {
            Vector2 uv = uvs[index];
            uvs[index] = new Vector2((uv.x - num1) / num5, (uv.y - num2) / num6);
        }
    }

    /// <summary>
    /// Returns the component of projection along direction, keeping its sign. Example: (3,4,0) onto
    /// (1,0,0) gives (3,0,0); (-3,4,0) gives (-3,0,0).
    /// </summary>
    public static Vector3 ProjectVector(Vector3 projection, Vector3 direction)
    {
        direction.Normalize();
        return direction *
               (projection.magnitude *
                Mathf.Cos(Vector3.Angle(projection, direction) * ((float)Math.PI / 180f)));
    }
}
