using UnityEngine;

namespace RENNOTIA.Nullpoint.FX {
	[RequireComponent(typeof(Renderer))]
	public class DisplacementEffectMarker : MonoBehaviour {
		
		private Renderer r; // This GameObject's Renderer
		public Color tintA, tintB; // Colors to tween between
		private Vector3 startScale; // Initial scale of the GameObject
		public Vector3 targetScale; // Final desired scale at the end of the timer
		public float timer; // Length of the timer to tween by (in seconds)
		private float t; // Tracker for how many seconds have elapsed since the start of the timer
		public AnimationCurve curve;
		    
		int id_tint; // Reference to _TintColor shader property for this object's instantiated material
		
		void Awake() {
			// Make a copy of the sharedMaterial to access and modify it independently
			r = GetComponent<Renderer>();
			r.sharedMaterial = new Material(r.sharedMaterial); 
			id_tint = Shader.PropertyToID("_TintColor"); // Look up the shader reference ID
			startScale = transform.localScale;
		}
		
		void OnEnable() {
			t = 0f;
		}

		void OnDisable() {
			t = 0f;
		}
		
		void Update () {
			t += Time.deltaTime;
			float a = t/timer;
			
			// Set _TintColor to a Lerped value and affect the scale
			r.sharedMaterial.SetColor(id_tint, Color.Lerp(tintA, tintB, a));
			transform.localScale = Vector3.Lerp(startScale, targetScale, a);
			
		}
	}
}
