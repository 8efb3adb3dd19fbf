/*
 * Runs the settings screen as its own view model. Atoms turn audio mute flags, social login state,
 * locale, build info and quest progress into display strings, and the ISettingsViewModel handlers
 * change that state. Social state is re-read on construction, on resume and after each login or
 * logout attempt. The mute labels follow Audio's groupMutedChanged event through
 * AudioGroupMutedAtom.
 */
using CodeWriter.Async;
using CodeWriter.Audio;
using CodeWriter.Config;
using CodeWriter.Localization;
using CodeWriter.Purchasing;
using CodeWriter.Social;
using CodeWriter.Storage;
using CodeWriter.Unity;

namespace Assets.game.scenes.settings {
	using Assets.game.scenes.helpers;
	using Assets.game.views.settings;
	using Assets.game.scenes.commands;
	using UnityEngine;

	internal class SettingsScene: SingleViewScene<SettingsView, ISettingsViewModel>, ISettingsViewModel {
		private enum SocialState {
			Disconnected,
			Connecting,
			Connected
		}

		/// <summary>
		/// The default storage and the local storage are wiped together by the reset action.
		/// </summary>
		private readonly IStorage m_storage						= Locator.Resolve<IStorage>();
		private readonly IStorage m_localStorage				= Locator.Resolve<IStorage>(Defines.ServiceNames.LocalStorage);
		private readonly IConfig m_config						= Locator.Resolve<IConfig>();
		private readonly ISocialManager m_social				= Locator.Resolve<ISocialManager>();
		private readonly IStore m_store							= Locator.Resolve<IStore>();

		private readonly QuestHelper m_questHelper					= new QuestHelper();

		/// <summary>
		/// Read by the effects and sound labels, and their group names are used by the click
		/// handlers to flip the mute.
		/// </summary>
		private readonly AudioGroupMutedAtom m_isEffectsMuted;
		private readonly AudioGroupMutedAtom m_isMusicMuted;
		
		private	readonly Atom<SocialState> m_socialState;
		private readonly Atom<SocialState> m_vkState;

		public SettingsScene()
		{
			m_isMusicMuted		= new AudioGroupMutedAtom(Defines.AudioTags.MUSIC);
			m_isEffectsMuted	= new AudioGroupMutedAtom(Defines.AudioTags.EFFECTS);

			// Connecting is only set while a login or logout click is in progress.
			m_socialState		= Atom.Value(SocialState.Disconnected, AtomRefreshStrategy.OnDemand);
			m_vkState			= Atom.Value(SocialState.Disconnected, AtomRefreshStrategy.OnDemand);

			UpdateSocialState();

			questTitle			= Atom.Func(()	=> m_questHelper.GetQuestLocalizedTitle());
			questText			= Atom.Func(()	=> m_questHelper.GetQuestLocalizedDescription());
			questNumber			= Atom.Func(()	=> m_questHelper.GetQuestLocalizedProgress());
			questProgress		= Atom.Func(()	=> m_questHelper.GetQuestProgress01());
			questCanClose		= Atom.Func(()	=> m_questHelper.CanClose());

			// Builds the key from the current locale, e.g. locale "ru" gives "LANG_RU".
			lang				= Atom.Func(()	=> Localization.Localize("LANG_" + Localization.currentLocale.ToUpper()));
			effects				= Atom.Func(()	=> GetLocalizedOnOff(!m_isEffectsMuted.value));
			sound				= Atom.Func(()	=> GetLocalizedOnOff(!m_isMusicMuted.value));
			social				= Atom.Func(()	=> m_socialState.value == SocialState.Connected
													? Localization.Localize("SETTINGS_CONNECTED")
													: m_socialState.value == SocialState.Connecting
														? Localization.Localize("SETTINGS_CONNECTING")
														: Localization.Localize("SETTINGS_DISCONNECTED"));
			
			vk					= Atom.Func(()	=> m_vkState.value == SocialState.Connected
													? Localization.Localize("SETTINGS_CONNECTED")
													: m_vkState.value == SocialState.Connecting
														? Localization.Localize("SETTINGS_CONNECTING")
														: Localization.Localize("SETTINGS_DISCONNECTED"));

			versionInfo			= Atom.Func(()	=> GetVersionInfo());
			quality				= Atom.Value(0, AtomRefreshStrategy.OnDemand);

			// Created after all atoms are assigned, because the view binds to them.
			CreateView(Defines.UI.Settings, this);
		}
		
		public IAtom<string> lang			{ get; private set; }
		public IAtom<string> effects		{ get; private set; }
		public IAtom<string> sound			{ get; private set; }
		public IAtom<string> social			{ get; private set; }
		public IAtom<string> vk				{ get; private set; }
		public IAtom<string> versionInfo	{ get; private set; }
		public Atom<int> quality			{ get; private set; }
		
		protected override bool? backButtonVisible		=> true;
		protected override bool? ticketsVisible			=> false;
		protected override bool? goldVisible			=> false;

		public IAtom<string> questTitle		{ get; private set; }
		public IAtom<string> questText		{ get; private set; }
		public IAtom<string> questNumber	{ get; private set; }
		public IAtom<float> questProgress	{ get; private set; }
		public IAtom<bool> questCanClose	{ get; private set; }

		private string GetVersionInfo()
		{
			// Example: Application.version "1.2", build 45, version 7 gives "v.1.2 (45/7)".
			return string.Format("v.{0} ({1}/{2})", Application.version, m_config.build, m_config.version);
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Re-reads authentication on return, because another screen may have logged in or out.
			UpdateSocialState();
		}
        
		private void UpdateSocialState() {
			m_socialState.value = m_social.isAuthenticated ? SocialState.Connected : SocialState.Disconnected;
		}

		void ISettingsViewModel.OnSocialClick() {
			// Shows Connecting, then logs out if authenticated and logs in otherwise. WhenComplete
			// re-reads the real state on success or failure.
			Future.Run(() => {
				           m_socialState.value = SocialState.Connecting;
				           return m_social.isAuthenticated ? new LogoutCommand().Execute() : new LoginCommand().Execute();
			           })
			           .WhenComplete(() => UpdateSocialState());
		}

		void ISettingsViewModel.OnResetClick() {
			var title	= Localization.Localize("RESETACCOUNT_TITLE");
			var message	= Localization.Localize("RESETACCOUNT_DESC");
			var okButton= Localization.Localize("RESETACCOUNT_OK");
			var noButton= Localization.Localize("RESETACCOUNT_NO");
			router.Alert(title, message, okButtonLabel: okButton, noButtonLabel: noButton)
				.Then(button => {
					// Both storages are emptied and saved so the deletion persists before the
					// application quits.
					if (button == AlertButton.Positive) {
						m_storage.DeleteAll();
						m_storage.Save();
						
						m_localStorage.DeleteAll();
						m_localStorage.Save();
						
						Application.Quit();
					}
				});
		}

		void ISettingsViewModel.OnAuthorsClick() {
			router.OpenAuthors();
		}

		void ISettingsViewModel.OnSoundClick() {
			// Only changes the audio group. The label updates through AudioGroupMutedAtom's event
			// handler.
			Audio.SetGroupMuted(m_isMusicMuted.groupName, !m_isMusicMuted.value);
		}

		void ISettingsViewModel.OnEffectsClick() {
			Audio.SetGroupMuted(m_isEffectsMuted.groupName, !m_isEffectsMuted.value);
		}

		void ISettingsViewModel.OnRestoreClick() {
			// On success, shows how many purchases were restored. A StoreException produces no
			// message.
			m_store.RestorePurchases()
				.Then(restoredCount => {
					var title	= Localization.Localize("RESTOREPURCHASES_TITLE");
					var message	= Localization.Localize("RESTOREPURCHASES_DESC", "num", restoredCount);
					var okButton= Localization.Localize("RESTOREPURCHASES_OK");
					return router.Alert(title, message, okButtonLabel: okButton);
				})
				.Catch<StoreException>(ex => {
					// better do nothing //
				});
		}

		void ISettingsViewModel.OnLangClick() {
			// Any locale other than "ru" switches to "ru", and "ru" switches to "en". Reopening
			// the settings screen rebuilds its texts in the new locale.
			Localization.SetLocale(Localization.currentLocale == "ru" ? "en" : "ru");
			router.OpenSettings(); // reopen
		}

		void ISettingsViewModel.OnHomeClick() {
			throw new System.NotSupportedException();
		}

		private static string GetLocalizedOnOff(bool on) {
			return Localization.Localize(on ? "SETTINGS_ON" : "SETTINGS_OFF");
		}
		
		public void OnSkipQuestClick()
		{
			new CompleteQuestCommand().SetTryBuyCompletion(true).Execute();
		}
	}

	/// <summary>
	/// Exposes one audio group's mute flag as an atom. Its value is read from Audio.isGroupMuted
	/// and then pushed by the groupMutedChanged event.
	/// </summary>
	internal sealed class AudioGroupMutedAtom: Atom<bool> {
		public AudioGroupMutedAtom(string name)
				: base(null, AtomRefreshStrategy.OnDemand, next => Audio.isGroupMuted(name)) {
			groupName = name;
		}

		public string groupName { get; private set; }

		/// <summary>
		/// Subscribes only while the atom is active and unsubscribes when inactive, so an unused
		/// atom holds no event handler.
		/// </summary>
		protected override void OnActive() {
			Audio.groupMutedChanged += OnAudioGroupMutedChanged;
		}

		protected override void OnInactive() {
			Audio.groupMutedChanged -= OnAudioGroupMutedChanged;
		}

		private void OnAudioGroupMutedChanged(string name, bool muted) {
			// The event fires for every group, so changes to other groups are ignored.
			if (name != groupName) {
				return;
			}
			value = muted;
		}
	}
}
