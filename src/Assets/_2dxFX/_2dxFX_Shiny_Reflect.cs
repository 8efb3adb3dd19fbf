/*
 * Shiny reflect effect built on the material-swapping base class. A mask texture goes into the
 * per-instance material, and Update, while m_authority is set, writes changed parameters to the
 * active material. The light position (_Distortion) has two sources. When m_UseShinyCurve is set,
 * it follows m_ShinyLightCurve along an internal clock and is written every frame. Otherwise it
 * takes the static m_Light value and is written only when that value changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// _2dxFX shiny reflect.
/// </summary>
[AddComponentMenu("2DxFX/Standard/Shiny Reflect")]
public class _2dxFX_Shiny_Reflect : _2dxFX_BehaviourBase {
	[HideInInspector] public Texture2D		m_Texture;						//!< _2dxFX : Mask Tex.
	[HideInInspector][Range(0.0f, 1.0f)]	public float m_Alpha = 1.0f;	//!< _2dxFX : Alpha.
	[HideInInspector][Range(-0.5f, 1.5f)]	public float m_Light = 1.0f;	//!< _2dxFX : Light.
	[HideInInspector][Range(0.05f, 1.0f)]	public float m_LightSize = 0.5f;//!< _2dxFX : Light Size.
	[HideInInspector] public bool			m_UseShinyCurve = true;			//!< _2dxFX : Use shiny curve.
	[HideInInspector] public AnimationCurve	m_ShinyLightCurve;				//!< _2dxFX : Shiny light curve.
	[HideInInspector][Range(0.0f, 32.0f)]	public float m_AnimationSpeedReduction = 3.0f;	//!< _2dxFX : Animation speed reduction.
	[HideInInspector][Range(0.0f, 2.0f)]	public float m_Intensity = 1.0f;				//!< _2dxFX : Intensity.
	[HideInInspector][Range(-1.0f, 1.0f)]	public float m_LightBump = 0.05f;		//!< _2dxFX : Light bump.
	[HideInInspector][Range(0.0f, 1.0f)]	public float m_OnlyLight = 0.0f;		//!< _2dxFX : Only light.
	[HideInInspector]						public bool m_UseUnscaledTime = true;	//!< _2dxFX : Use unscaled time.

	public override string shader { get { return "2DxFX/Standard/Shiny_Reflect"; } }

	protected override void SetupTempMaterial(Material material) {
		base.SetupTempMaterial(material);
		material.SetTexture("_MainTex2", m_Texture);
	}

	void Update() {
		if (!m_authority)
			return;
		var mat = renderMaterial;
		if (PropertyChanged(ref m_prevAlpha, ref m_Alpha))
			mat.SetFloat("_Alpha", 1.0f - m_Alpha);
		if (m_UseShinyCurve) {
			// The curve is sampled before the clock advances, so the first frame uses the value at
			// time 0.
			mat.SetFloat("_Distortion", m_ShinyLightCurve.Evaluate(m_ShinyLightCurveTime));
			float deltaTime = m_UseUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
			// The clock grows by frame time multiplied by m_AnimationSpeedReduction: with 3.0 and
			// a 0.02 s frame, it advances 0.06 per frame. Nothing here resets it, so the curve's
			// wrap mode decides what happens after its last key.
			m_ShinyLightCurveTime += deltaTime * m_AnimationSpeedReduction;
		} else if (PropertyChanged(ref m_prevDistortion, ref m_Light)) {
			mat.SetFloat("_Distortion", m_Light);
		}
		if (PropertyChanged(ref m_prevLightSize, ref m_LightSize))
			mat.SetFloat("_LightSize", m_LightSize);
		if (PropertyChanged(ref m_prevIntensity, ref m_Intensity))
			mat.SetFloat("_Intensity", m_Intensity);
		if (PropertyChanged(ref m_prevOnlyLight, ref m_OnlyLight))
			mat.SetFloat("_OnlyLight", m_OnlyLight);
		if (PropertyChanged(ref m_prevLightBump, ref m_LightBump))
			mat.SetFloat("_LightBump", m_LightBump);
	}

	private float m_ShinyLightCurveTime;
	private float m_prevAlpha;
	private float m_prevDistortion;
	private float m_prevLightSize;
	private float m_prevIntensity;
	private float m_prevOnlyLight;
	private float m_prevLightBump;
}
