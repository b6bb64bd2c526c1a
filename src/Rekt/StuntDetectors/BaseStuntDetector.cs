/*
 * Shared base for the stunt detector components: Init stores the parent, vehicle, transform,
 * rigidbody, input and motor references, then calls OnInit.
 */
using UnityEngine;

namespace Rekt.StuntDetectors {
	public class BaseStuntDetector : MonoBehaviour {

		protected StuntDetect parent;
		protected Transform tr;
		protected Rigidbody rb;
		protected VehicleParent vp;
		protected CarInput input;
		protected Motor engine;
		/// <summary>
		/// Set through SetMakeStrings; subclasses build display text only while it is true.
		/// </summary>
		protected bool makeStrings;

		public virtual void Init(StuntDetect parent, VehicleParent vp, Transform tr, Rigidbody rb, CarInput input, Motor engine) {
			this.parent = parent;
			this.vp = vp;
			this.tr = tr;
			this.rb = rb;
			this.input = input;
			this.engine = engine;
			OnInit();
		}

		public void SetMakeStrings(bool enabled) {
			makeStrings = enabled;
		}

		public virtual void OnInit() {
		}

	}

}
