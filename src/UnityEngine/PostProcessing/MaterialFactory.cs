/*
 * Lazily creates one material per shader name, caches it for later requests, and destroys all
 * cached materials on Dispose.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    // Simple factory class to handle a library of on-demand materials
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            // A missing shader throws ArgumentException and nothing is cached, so the next call
            // with that name searches again.
            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // Keeps the text after the last slash, so "Hidden/Post FX/Bloom" becomes "PostFX -
                // Bloom"; with no slash, the whole name is kept.
                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach (var material in m_Materials)
                GraphicsUtils.Destroy(material.Value);

            // Clearing lets the factory be reused, since a later Get builds fresh materials
            // instead of returning destroyed ones.
            m_Materials.Clear();
        }
    }
}
