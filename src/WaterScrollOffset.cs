/*
 * Scrolls the attached renderer's material texture by setting its offset to elapsed game time
 * times per-axis speeds.
 */
using System;
using UnityEngine;

[Serializable]
public partial class WaterScrollOffset : MonoBehaviour
{
		public float scrollSpeedx;
		public float scrollSpeedy;
		public WaterScrollOffset()
		{
				this.scrollSpeedx = 0.25f;
				this.scrollSpeedy = 0.25f;
		}
		public virtual void FixedUpdate()
		{
				// The offset is recomputed from Time.time rather than accumulated, so at 4 seconds
				// with default speeds it is (1, 1).
				this.renderer.material.mainTextureOffset = new Vector2(this.scrollSpeedx * Time.time, this.scrollSpeedy * Time.time);
		}
		public virtual void Main()
		{
		}
}
