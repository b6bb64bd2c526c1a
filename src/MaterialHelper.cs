/*
 * Swaps, backs up and restores the materials on a transform's renderers, and writes generated UV
 * sets into the meshes under a GameObject. GetAllRenderers is the shared entry point: it collects
 * renderers, including those on inactive children, and the material swap, backup and color methods
 * all act on its result. The three UV mappers follow the same pattern: compute one raw coordinate
 * pair per vertex, rescale the set into the 0..1 square with NormalizeUVMap, then write it to uv
 * or uv2. ProjectVector supplies the axis projections that the cylindrical and planar mappers
 * measure distances with.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class MaterialHelper
{
    /// <summary>
    /// Replaces slots from the front: with 3 slots on a renderer and 2 replacement materials, slots
    /// 0 and 1 take the replacements and slot 2 keeps its current material; extra replacements
    /// beyond a renderer's slot count are ignored.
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
            // Slots past the end of the replacement array are copied from the renderer's current
            // materials so the new array has no empty entries.
            if (renderer.materials.Length > replaceMaterials.Length)
            {
                for (int index = length; index < renderer.materials.Length; ++index)
                    materials[index] = renderer.materials[index];
            }

            renderer.materials = materials;
        }
    }

    /// <summary>
    /// getShaderTextureABAB is read as pairs of shader name then texture property, such as {"A",
    /// "_MainTex", "B", "_BaseMap"}; for each replaced slot the texture is read from the property
    /// paired with the original material's shader and written to setTextureProperty on the
    /// replacement. Returns every material assigned, renderer by renderer, or null when the
    /// arguments are rejected.
    /// </summary>
    public static Material[] ChangeMaterials(
        Transform target,
        Material material,
        string[] getShaderTextureABAB,
        string setTextureProperty,
        bool makeMaterialCopy = true,
        string[] excludeShaderNames = null)
    {
        // An odd length would leave the last shader name without a texture property to read.
        if (getShaderTextureABAB == null || getShaderTextureABAB.Length % 2 != 0)
        {
            Debug.Log("getShaderTextureABAB is NULL or getShaderTextureABAB.Length isn't an even number");
            return null;
        }

        if (setTextureProperty == null || setTextureProperty == string.Empty)
        {
            Debug.Log("setTextureProperty not set!");
            return null;
        }

        List<Material> materialList = new List<Material>();
        Renderer[] allRenderers = MaterialHelper.GetAllRenderers(target);
        foreach (Renderer renderer in allRenderers)
        {
            Material[] materials = new Material[renderer.materials.Length];
            int slot = renderer.materials.Length;
            while (--slot > -1)
            {
                Material original = renderer.materials[slot];
                // Array.BinarySearch only finds names reliably when excludeShaderNames is sorted;
                // a slot whose shader is found keeps its original material untouched.
                if (excludeShaderNames != null &&
                    Array.BinarySearch<string>(excludeShaderNames, original.shader.name) > -1)
                {
                    materials[slot] = original;
                }
                else
                {
                    // Without a copy, the same material object goes into every replaced slot, so
                    // each SetTexture below writes to that one shared material and the last
                    // texture written is the one it keeps.
                    Material replacement = !makeMaterialCopy ? material : UnityEngine.Object.Instantiate(material);
                    Texture texture = null;
                    // Only the first pair whose shader name matches is used; if none matches, the
                    // replacement keeps whatever texture it already had.
                    for (int pair = 0; pair < getShaderTextureABAB.Length; pair += 2)
                    {
                        if (original.shader.name == getShaderTextureABAB[pair])
                        {
                            texture = original.GetTexture(getShaderTextureABAB[pair + 1]);
                            break;
                        }
                    }

                    if (texture != null)
                        replacement.SetTexture(setTextureProperty, texture);
                    materials[slot] = replacement;
                }
            }

            renderer.materials = materials;
            // The returned array lists materials in slot order per renderer, so its length is the
            // total slot count across all renderers.
            materialList.AddRange(materials);
        }

        return materialList.ToArray();
    }

    /// <summary>
    /// The stored arrays are what the renderer's materials property returned at this moment, so
    /// later edits to those material objects are not undone by a restore.
    /// </summary>
    public static Dictionary<Renderer, Material[]> MakeMaterialBackups(Transform target)
    {
        Renderer[] allRenderers = MaterialHelper.GetAllRenderers(target);
        Dictionary<Renderer, Material[]> dictionary = new Dictionary<Renderer, Material[]>(allRenderers.Length);
        foreach (Renderer renderer in allRenderers)
            dictionary.Add(renderer, renderer.materials);
        return dictionary;
    }

    /// <summary>
    /// Each renderer in the backup gets its saved array back; renderers that have been destroyed
    /// since compare equal to null and are skipped.
    /// </summary>
    public static void RestoreMaterials(MaterialBackup backup)
    {
        foreach (KeyValuePair<Renderer, Material[]> keyValuePair in backup.materialLinkage)
        {
            if (keyValuePair.Key != null)
                keyValuePair.Key.materials = keyValuePair.Value;
        }
    }

    /// <summary>
    /// Only MeshRenderer components are collected unless the flags add particle, trail or line
    /// renderers, and the true argument includes components on inactive children.
    /// </summary>
    public static Renderer[] GetAllRenderers(
        Transform from,
        List<Transform> exceptions = null,
        bool addParticleSystems = false,
        bool addTrailRenderers = false,
        bool addLineRenderers = false)
    {
        List<Renderer> collection = new List<Renderer>();
        MeshRenderer[] componentsInChildren = from.GetComponentsInChildren<MeshRenderer>(true);
        collection.AddRange(componentsInChildren);
        if (addParticleSystems)
            collection.AddRange(from.GetComponentsInChildren<ParticleSystemRenderer>(true));
        if (addTrailRenderers)
            collection.AddRange(from.GetComponentsInChildren<TrailRenderer>(true));
        if (addLineRenderers)
            collection.AddRange(from.GetComponentsInChildren<LineRenderer>(true));
        // IsChildOf is also true for the transform itself, so a renderer is dropped when it sits
        // on an exception transform or anywhere beneath one.
        if (exceptions != null)
            collection.RemoveAll(renderer => exceptions.Exists(exception => renderer.transform.IsChildOf(exception)));
        return collection.ToArray();
    }

    /// <summary>
    /// Reads sharedMaterials, so the returned objects are the shared instances and changes to them
    /// reach every renderer that uses them; a renderer with several slots contributes one entry per
    /// slot.
    /// </summary>
    public static Material[] GetAllMaterials(
        GameObject from,
        List<Transform> exceptions = null,
        bool addParticleSystems = false,
        bool addTrailRenderers = false,
        bool addLineRenderers = false)
    {
        Renderer[] allRenderers = MaterialHelper.GetAllRenderers(from.transform, exceptions, addParticleSystems,
            addTrailRenderers, addLineRenderers);
        List<Material> materialList = new List<Material>();
        foreach (Renderer renderer in allRenderers)
        {
            if (renderer.sharedMaterials != null && renderer.sharedMaterials.Length > 0)
                materialList.AddRange(renderer.sharedMaterials);
            else if (renderer.sharedMaterial != null)
                materialList.Add(renderer.sharedMaterial);
        }

        return materialList.ToArray();
    }

    /// <summary>
    /// Recolors through GetAllMaterials, so the new color and optional shader land on shared
    /// materials; an empty or unknown shader name leaves shaders as they are.
    /// </summary>
    public static void SetGameObjectColor(GameObject gameObject, Color color, string shaderName = null)
    {
        if (gameObject == null)
            return;
        Shader shader = null;
        if (shaderName != null && shaderName != string.Empty)
            shader = Shader.Find(shaderName);
        Material[] allMaterials = MaterialHelper.GetAllMaterials(gameObject);
        foreach (Material material in allMaterials)
        {
            if (shader != null)
                material.shader = shader;
            material.color = color;
        }
    }

    /// <summary>
    /// Maps each vertex to u = angle around the up axis through origin divided by 180 and v =
    /// distance along that axis, both later rescaled to 0..1.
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
            Mesh mesh = null;
            // In play mode the mesh property gives the filter its own mesh instance so the shared
            // asset keeps its UVs; outside play mode the shared mesh itself is rewritten.
            if (Application.isPlaying)
                mesh = meshFilter.mesh;
            else
                mesh = meshFilter.sharedMesh;
            Vector3[] vertices = mesh.vertices;
            Vector2[] uvs = new Vector2[vertices.Length];
            Transform transform = meshFilter.transform;
            int index = uvs.Length;
            while (--index > -1)
            {
                Vector3 worldPoint = transform.TransformPoint(vertices[index]);
                Vector3 offset = worldPoint - origin;
                Vector3 alongAxis = MaterialHelper.ProjectVector(offset, up);
                Vector3 axisPoint = origin + alongAxis;
                Vector3 radial = worldPoint - axisPoint;
                // Both height and angle are unsigned: points below origin on the axis get the same
                // height as points the same distance above, and Vector3.Angle only spans 0 to 180
                // degrees.
                float height = alongAxis.magnitude;
                float angle = Vector3.Angle(radial, from);
                uvs[index] = new Vector2(angle / 180f, height);
            }

            MaterialHelper.NormalizeUVMap(uvs);
            if (assignToUV2)
                mesh.uv2 = uvs;
            else
                mesh.uv = uvs;
        }
    }

    /// <summary>
    /// Uses each vertex's local position as a direction from the mesh's own origin, so the mapping
    /// ignores the transform.
    /// </summary>
    public static void mapUV_Spherical(GameObject target, bool assignToUV2 = true)
    {
        MeshFilter[] componentsInChildren = target.GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter meshFilter in componentsInChildren)
        {
            Mesh mesh = null;
            if (Application.isPlaying)
                mesh = meshFilter.mesh;
            else
                mesh = meshFilter.sharedMesh;
            Vector3[] vertices = mesh.vertices;
            Vector2[] uvs = new Vector2[vertices.Length];
            int index = uvs.Length;
            while (--index > -1)
            {
                Vector3 direction = vertices[index].normalized;
                Vector2 uv = Vector2.zero;
                // u = (atan2(x, z) + π) / 2π lies in 0..1; for a vertex straight up, atan2(0, 0)
                // is 0, giving u = 0.5.
                uv.x = (Mathf.Atan2(direction.x, direction.z) + Mathf.PI) / Mathf.PI / 2f;
                // This reduces to acos(y) / π, so a vertex straight up gets v = 0 and one straight
                // down gets v = 1.
                uv.y = (Mathf.Acos(direction.y) + Mathf.PI) / Mathf.PI - 1f;
                uvs[index] = uv;
            }

            MaterialHelper.NormalizeUVMap(uvs);
            if (assignToUV2)
                mesh.uv2 = uvs;
            else
                mesh.uv = uvs;
        }
    }

    /// <summary>
    /// Projects each vertex onto a plane facing forward and uses its distances from the forward
    /// axis along two in-plane axes as u and v; rotationZ turns those axes in degrees around
    /// forward.
    /// </summary>
    public static void mapUV_Planar(
        GameObject target,
        Vector3 origin,
        Vector3 forward,
        float rotationZ,
        bool assignToUV2 = true)
    {
        Quaternion lookRotation = Quaternion.LookRotation(forward, Vector3.up);
        Vector3 localUAxis = new Vector3(Mathf.Cos(rotationZ * Mathf.Deg2Rad), 0.0f,
            Mathf.Sin(rotationZ * Mathf.Deg2Rad));
        Vector3 uAxis = lookRotation * localUAxis;
        // The cross product is taken before forward is normalized, but only its direction matters
        // since vAxis is normalized next.
        Vector3 vAxis = Vector3.Cross(forward, uAxis);
        forward.Normalize();
        vAxis.Normalize();
        uAxis.Normalize();
        // The rays show forward, v and u from origin in the Scene view for 20 seconds each call.
        Debug.DrawRay(origin, forward, Color.red, 20f);
        Debug.DrawRay(origin, vAxis, Color.green, 20f);
        Debug.DrawRay(origin, uAxis, Color.white, 20f);
        MeshFilter[] componentsInChildren = target.GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter meshFilter in componentsInChildren)
        {
            Mesh mesh = null;
            if (Application.isPlaying)
                mesh = meshFilter.mesh;
            else
                mesh = meshFilter.sharedMesh;
            Vector3[] vertices = mesh.vertices;
            Vector2[] uvs = new Vector2[vertices.Length];
            Transform transform = meshFilter.transform;
            int index = uvs.Length;
            while (--index > -1)
            {
                Vector3 worldPoint = transform.TransformPoint(vertices[index]);
                Vector3 offset = worldPoint - origin;
                // Removing the part along forward leaves the vertex's offset within the mapping
                // plane.
                Vector3 alongForward = MaterialHelper.ProjectVector(offset, forward);
                Vector3 axisPoint = origin + alongForward;
                Vector3 projection = worldPoint - axisPoint;
                Vector3 alongU = MaterialHelper.ProjectVector(projection, uAxis);
                Vector3 alongV = MaterialHelper.ProjectVector(projection, vAxis);
                // Magnitudes drop the sign, so points on opposite sides of the forward axis at
                // equal distances share the same coordinate.
                float u = alongU.magnitude;
                float v = alongV.magnitude;
                uvs[index] = new Vector2(u, v);
            }

            MaterialHelper.NormalizeUVMap(uvs);
            if (assignToUV2)
                mesh.uv2 = uvs;
            else
                mesh.uv = uvs;
        }
    }

    /// <summary>
    /// Rescales each axis independently to 0..1 using its minimum and maximum: x values 2, 4 and 6
    /// become 0, 0.5 and 1.
    /// </summary>
    private static void NormalizeUVMap(Vector2[] uvs)
    {
        float minX = float.MaxValue;
        float minY = float.MaxValue;
        float maxX = float.MinValue;
        float maxY = float.MinValue;
        int index = uvs.Length;
        while (--index > -1)
        {
            Vector2 uv = uvs[index];
            minX = Mathf.Min(minX, uv.x);
            minY = Mathf.Min(minY, uv.y);
            maxX = Mathf.Max(maxX, uv.x);
            maxY = Mathf.Max(maxY, uv.y);
        }

        float rangeX = maxX - minX;
        float rangeY = maxY - minY;
        index = uvs.Length;
        while (--index > -1)
        {
            Vector2 uv = uvs[index];
            uvs[index] = new Vector2((uv.x - minX) / rangeX, (uv.y - minY) / rangeY);
        }
    }

    /// <summary>
    /// Returns the component of projection along direction as |p|·cos θ times the unit direction; a
    /// θ beyond 90 degrees gives a negative cosine, so the result points against direction.
    /// </summary>
    public static Vector3 ProjectVector(Vector3 projection, Vector3 direction)
    {
        direction.Normalize();
        return direction *
               (projection.magnitude *
                Mathf.Cos(Vector3.Angle(projection, direction) * Mathf.Deg2Rad));
    }
}
