/*
 * Swaps a renderer between its own materials and transparent copies made once in Awake, and writes
 * a fade opacity into whichever set is current. CrewOcclusionGroup adds this component to its wall
 * colliders, registers itself through AddToGroup, and then drives SetOccluder and UpdateVisuals
 * while fading. Shader, property and layer lookups are cached in statics.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint{
	[RequireComponent(typeof(Collider))]
	[RequireComponent(typeof(Renderer))]
	public class CrewOccluder : MonoBehaviour {

        static Shader TransparentShader {
            get {
                return Shader.Find ("Legacy Shaders/Transparent/Diffuse_ZPrime");
            }
        }

        /// <summary>
        /// -1 marks the ID as not yet looked up, so the getter caches it on first read.
        /// </summary>
        static int _opacityProperty = -1;

        static int OpacityProperty {
            get{
                if (_opacityProperty == -1) {
                    _opacityProperty = Shader.PropertyToID ("_Opacity");
                }
                return _opacityProperty;
            }
        }

        public Renderer Renderer { get; private set; }
        public Collider Collider { get; private set; }

        private Material[] transparentMaterials;
        private Material[] defaultMaterials;

        CrewOcclusionGroup group;

        MaterialPropertyBlock mpb = new MaterialPropertyBlock ();

        void Awake() {

            Renderer = GetComponent<Renderer>();
            Collider = GetComponent<Collider> ();

            // Captured before any swap, so SetOccluder(false) can restore the renderer's original
            // materials.
            defaultMaterials = Renderer.sharedMaterials;

            transparentMaterials = new Material[defaultMaterials.Length];
            for(int m = 0; m < defaultMaterials.Length; m++)
            {
                // Each slot gets its own copy, so opacity writes to the transparent set change
                // only this renderer and not the source material assets.
                transparentMaterials[m] = new Material(defaultMaterials[m]);
                transparentMaterials[m].shader = TransparentShader;
            }
        }

        public void AddToGroup(CrewOcclusionGroup group){
            this.group = group;
        }

        public CrewOcclusionGroup GetOcclusionGroup(){
            return group;
        }

        float currentAlpha = 1;

        public void SetOccluder(bool on)
        {
            Renderer.sharedMaterials = on ? transparentMaterials : defaultMaterials;
        }

        static int _visibleLayer = -1;
        public static int VisibleLayer { 
            get{
                if (_visibleLayer == -1) {
                    _visibleLayer = Layer.WallRendered;
                }
                return _visibleLayer;
            }
        }
        static int _invisibleLayer = -1;
        public static int InvisibleLayer { 
            get{if(_invisibleLayer == -1){
                    _invisibleLayer = Layer.LOSBlocker;
                }
                return _invisibleLayer;
            } 
        }

        public void UpdateVisuals(float alpha){

            currentAlpha = alpha;

            if (Renderer == null) {
                Debug.LogWarning (string.Format("'{0}' has no Renderer attached.", name), gameObject);
                return;
            }

            // Writes to whichever set SetOccluder last assigned; while the transparent copies are
            // active, these are this object's own materials.
            for(int m = 0; m < Renderer.sharedMaterials.Length; m++)
            {
                Renderer.sharedMaterials[m].SetFloat(OpacityProperty, alpha);
            }
        }
	}

}
