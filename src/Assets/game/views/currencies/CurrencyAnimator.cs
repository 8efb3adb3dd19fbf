/*
 * Pulses its own transform, scaling it up to m_scale over m_inDuration and then back to one over
 * m_outDuration.
 */
using CodeWriter.Tweening;
using UnityEngine;

namespace Assets.game.views.currencies
{
	public sealed class CurrencyAnimator : MonoBehaviour
	{
		[Header("Duration")]
		
		public float m_inDuration;
		
		public float m_outDuration;

		public float m_scale = 1.3f;

		private TweenBase m_tween;

		public void Play()
		{
			// A call made while the pulse is still running is ignored rather than restarting it.
			if (m_tween != null && m_tween.isRunning)
			{
				return;
			}

			m_tween = Tween.sequence(
				Tween.scaleTo(transform, Vector3.one * m_scale,  m_inDuration),
				Tween.scaleTo(transform, Vector3.one,  m_outDuration)
			);

			gameObject.StartTween(m_tween);
		}
	}
}
