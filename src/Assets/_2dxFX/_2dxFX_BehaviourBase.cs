/*
 * Swaps a UGUI Image's or SpriteRenderer's material for an effect material while the component is
 * enabled, and puts the previous one back on disable. OnEnable saves the current material. It then
 * installs m_sharedMaterial if that is set; otherwise it builds a per-instance material from
 * m_shader and lets the subclass set it up through SetupTempMaterial. Subclasses write shader
 * parameters through renderMaterial each frame. They use PropertyChanged so that only values that
 * differ from the last written copy reach the material.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public abstract class _2dxFX_BehaviourBase : UIBehaviour {
	[HideInInspector] public Image				m_image;						//!< image.
	[HideInInspector] public SpriteRenderer		m_spriteRenderer;				//!< spriteRenderer.
	[HideInInspector] public Material			m_sharedMaterial;				//!< sharedMaterial.
	[HideInInspector] public Shader				m_shader;						//!< shader.

	[HideInInspector] public _2dxFX_RenderType	m_renderType = _2dxFX_RenderType.UGUI_Image;	//!< _2dxFX : Render Type.
	[HideInInspector] public bool				m_authority = true;				//!< _2dxFX : Authority.

	public abstract string shader { get; }

	/// <summary>
	/// sharedMaterial.
	/// </summary>
	public Material sharedMaterial { get { return m_sharedMaterial; } }

	/// <summary>
	/// renderMaterial.
	/// </summary>
	protected Material renderMaterial {
		get {
			// m_renderType picks which component is read and written; a value other than the two
			// handled throws a UnityException.
			switch (m_renderType) {
				case _2dxFX_RenderType.SpriteRenderer:
					return m_spriteRenderer.sharedMaterial;
				case _2dxFX_RenderType.UGUI_Image:
					return m_image.material;
				default:
					throw new UnityException("m_renderType");
			}
		}
		set {
			switch (m_renderType) {
				case _2dxFX_RenderType.SpriteRenderer:
					m_spriteRenderer.sharedMaterial = value;
					break;
				case _2dxFX_RenderType.UGUI_Image:
					m_image.material = value;
					break;
				default:
					throw new UnityException("m_renderType");
			}
		}
	}

	private Material m_defaultMaterial;
	private Material m_tempMaterial;

	/// <summary>
	/// Called once, when the per-instance material is created and before it is assigned; subclasses
	/// put their textures on it here.
	/// </summary>
	protected virtual void SetupTempMaterial(Material mat) { }

	protected override void OnEnable() {
		base.OnEnable();
		m_defaultMaterial = renderMaterial;
		if (m_sharedMaterial) {
			if (m_tempMaterial)
				DestroyImmediate(m_tempMaterial);
		} else if (m_tempMaterial == null) {
			m_tempMaterial = new Material(m_shader);
			SetupTempMaterial(m_tempMaterial);
		}
		renderMaterial = m_sharedMaterial != null ? m_sharedMaterial : m_tempMaterial;
	}

	protected override void OnDisable() {
		base.OnDisable();
		renderMaterial = m_defaultMaterial;
		m_defaultMaterial = null;
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if (m_tempMaterial)
			DestroyImmediate(m_tempMaterial);
	}

	/// <summary>
	/// Copies next into value and returns true when the two differ. Callers keep a "previous" field
	/// this way and skip material writes that would change nothing.
	/// </summary>
	protected static bool PropertyChanged<T> (ref T value, ref T next) where T : struct
	{
		if (value.Equals(next))
			return false;
		value = next;
		return true;
	}

	/// <summary>
	/// The float overload uses Mathf.Approximately, so differences within its tolerance count as
	/// unchanged and are not copied.
	/// </summary>
	protected static bool PropertyChanged(ref float value, ref float next) {
		if (Mathf.Approximately(value, next))
			return false;
		value = next;
		return true;
	}
}
