/*
 * Lightning effect: puts its mask texture on a newly created material. Then, each frame while
 * m_authority is set, it writes alpha, speed and intensity to the active material only when they
 * have changed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// _2dxFX lightning.
/// </summary>
[AddComponentMenu("2DxFX/Standard/Lightning")]
public class _2dxFX_Lightning : _2dxFX_BehaviourBase {
	[HideInInspector] public Texture2D	m_Texture;						//!< _2dxFX : Mask Tex.
	[HideInInspector][Range(0.0f, 1.0f)] public float	m_Alpha = 1.0f;	//!< _2dxFX : Alpha.
	[HideInInspector][Range(16.0f, 256.0f)] public float m_Speed = 64.0f;	//!< _2dxFX : Speed.
	[HideInInspector][Range(0.0f, 2.0f)] public float m_Intensity = 1.0f;	//!< _2dxFX : Intensity.

	public override string shader { get { return "2DxFX/Standard/Lightning"; } }

	protected override void SetupTempMaterial(Material mat) {
		base.SetupTempMaterial(mat);
		mat.SetTexture("_MainTex2", m_Texture);
	}

	void Update() {
		if (!m_authority)
			return;
		var mat = renderMaterial;
		if (PropertyChanged(ref m_prevAlpha, ref m_Alpha))
			mat.SetFloat("_Alpha", 1.0f - m_Alpha);
		if (PropertyChanged(ref m_prevSpeed, ref m_Speed))
			mat.SetFloat("_Speed", m_Speed);
		if (PropertyChanged(ref m_prevIntensity, ref m_Intensity))
			mat.SetFloat("_Intensity", m_Intensity);
	}

	/// <summary>
	/// Last values written to the material. They start at 0, so the first Update writes every
	/// setting that is not 0.
	/// </summary>
	private float m_prevAlpha;
	private float m_prevSpeed;
	private float m_prevIntensity;
}
