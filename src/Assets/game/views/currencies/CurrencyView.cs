/*
 * Shows one currency amount and plays a scale pop when the amount changes. It hides itself through
 * canvas group alpha and raycast blocking, forwards the optional add button to the model, and
 * emits particles at a point the caller gives.
 */
using CodeWriter.Async;
using CodeWriter.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.currencies
{
	public sealed class CurrencyView : LegacyUIView<ICurrencyModel>
	{
		public CanvasGroup m_group;
		
		public TMP_Text m_amount;

		public Button m_addButton;

		public ParticleSystem m_particles;

		public float m_animScale = 1.1f;
		
		public float m_animDuration = 0.2f;
		
		private const string m_amountFormat = "{0}";

		private TweenBase m_amountTween;

		/// <summary>
		/// Null until the first render, so the first amount shown always plays the pop.
		/// </summary>
		private int? m_prevAmount;

		protected override void Awake()
		{
			base.Awake();
			
			if (m_addButton)
			{
				m_addButton.onClick.AddListener(OnAddClick);
			}
		}

		protected override void Render()
		{
			var visible = model.visible.value;
			
			m_group.alpha = visible ? 1 : 0;
			m_group.blocksRaycasts = visible;
			
			var amount = model.amount.value;

			// Returning early skips the text and tween when the amount is unchanged, while the
			// visibility set above still applies.
			if (m_prevAmount != null && m_prevAmount.Value == amount)
				return;

			m_prevAmount = amount;
			
			m_amount.text = string.Format(m_amountFormat, amount);

			m_amountTween?.Complete();
			m_amountTween = Tween.scaleFromTo(
				m_amount.transform,
				Vector3.one * m_animScale,
				Vector3.one,
				m_animDuration);
			
			gameObject.StartTween(m_amountTween);
		}

		public void Simulate(int count, Vector3 position)
		{
			// Keeps the emitter's own depth, so only x and y come from the caller.
			position.z = m_particles.transform.position.z;

			m_particles.transform.position = position;
			m_particles.Emit(count);
		}
		private void OnAddClick()
		{
			model.OnAddClick();
		}
	}
}
