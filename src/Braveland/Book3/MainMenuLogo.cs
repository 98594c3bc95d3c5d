using UnityEngine;

namespace Braveland.Book3
{
    /// <summary>
    /// Scales the cloth mesh to the screen and gives the logo its shared material, which it
    /// releases when disabled.
    /// </summary>
    public class MainMenuLogo : global::MainMenuLogo
    {
        public SkinnedMeshRenderer clothRenderer;
        public Transform clothContainer;
        public Mesh clothMesh;
        public PPTextureBundleBase textureBundle;

        private PPMaterial _material;
        private Mesh _newMesh;

        /// <summary>
        /// Bakes the container's X and Y scale into a copy of the cloth mesh, then resets the
        /// container scale to one.
        /// </summary>
        public override void ConfigureScale()
        {
            var t = transform;
            // At unit scale the source mesh is used unchanged and no copy is made.
            if(t.localScale == Vector3.one) return;

            // обновляем scale контейнера
            clothContainer.parent = t.parent;
            // ремоделируем меш
            var scale = clothContainer.lossyScale;
            // Works on a copy so the shared source asset is never changed; OnDestroy destroys the
            // copy.
            _newMesh = Instantiate(clothMesh);
            var vertices = _newMesh.vertices;
            for(int i = 0; i < vertices.Length; i++)
            {
                // Only X and Y are scaled. Z keeps its original depth, matching the Z of one that
                // the container is reset to.
                vertices[i].Set(vertices[i].x * scale.x, vertices[i].y * scale.y, vertices[i].z);
            }
            _newMesh.vertices = vertices;
            // Passing true frees the CPU-side copy, so the vertices of this mesh cannot be read
            // back afterwards.
            _newMesh.UploadMeshData(true);
            clothRenderer.sharedMesh = _newMesh;
            // сдвигаем начало координат
            var clothTransform = clothRenderer.transform;
            var p = clothTransform.localPosition;
            // The renderer's offset is scaled the same way, so the cloth stays in place once the
            // container scale is one.
            p.Set(p.x * scale.x, p.y * scale.y, p.z);
            clothTransform.localPosition = p;

            // обнуляем scale
            clothContainer.localScale = Vector3.one;
        }

        /// <summary>
        /// The material is acquired only once and stays shared across enable cycles until OnDisable
        /// releases it. The cloth gets back the baked mesh, or the source mesh at unit scale.
        /// </summary>
        void OnEnable()
        {
            if(_material == null)
                _material = textureBundle.AcquireMaterial();
            if(clothRenderer)
            {
                clothRenderer.sharedMaterial = _material.material;
                clothRenderer.sharedMesh = _newMesh ? _newMesh : clothMesh;
            }
        }

        /// <summary>
        /// Detaches the mesh and material before releasing the material, so the renderer never
        /// points at a freed one.
        /// </summary>
        void OnDisable()
        {
            if(clothRenderer)
            {
                clothRenderer.sharedMaterial = null;
                clothRenderer.sharedMesh = null;
            }
            if(_material != null)
            {
                _material.Release();
                _material = null;
            }
        }

        void OnDestroy()
        {
            if(_newMesh)
            {
                DestroyImmediate(_newMesh);
                _newMesh = null;
            }
        }
    } // MainMenuLogo
} // Braveland.Book3
