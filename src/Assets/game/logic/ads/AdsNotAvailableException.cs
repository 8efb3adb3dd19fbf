using System;

namespace Assets.game.logic.ads
{
	/// <summary>
	/// IsAdsLoading carries the loading flag the thrower passed in.
	/// </summary>
	public class AdsNotAvailableException : InvalidOperationException
	{
		public AdsNotAvailableException(string type, bool isLoading) : base($"{type} ads not available")
		{
			IsAdsLoading = isLoading;
		}

		public bool IsAdsLoading { get; private set; }
	}
}
