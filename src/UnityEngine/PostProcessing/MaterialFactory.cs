using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Caches one Material per shader name, creates it on the first request and destroys all of
    /// them on Dispose.
    /// </summary>
    public sealed class MaterialFactory : IDisposable
    {
        private Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                // An unknown shader name throws, and nothing is cached.
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                material = new Material(shader);
                // Takes the text after the last slash, so "Hidden/Post FX/Bloom" gives "PostFX -
                // Bloom"; a name with no slash is used whole.
                material.name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1));
                // DontSave keeps the material out of saved scenes, so cleanup is left to Dispose.
                material.hideFlags = HideFlags.DontSave;
                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach (var material in m_Materials.Values)
                GraphicsUtils.Destroy(material);

            // After clearing, later Get calls build fresh materials.
            m_Materials.Clear();
        }
    }
}
