/*
 * Settings screen view model: display strings for language, effects, sound, social and version,
 * quest title, text, number, progress and a can-close flag, and a handler for each button.
 */
using CodeWriter.Async;

namespace Assets.game.views.settings {
    public interface ISettingsViewModel {
        IAtom<string> lang { get; }
        IAtom<string> effects { get; }
        IAtom<string> sound { get; }
        IAtom<string> social { get; }
        IAtom<string> versionInfo { get; }
        /// <summary>
        /// quality is the only writable Atom here, so the view can set it directly.
        /// </summary>
        Atom<int> quality { get; }
        IAtom<string> questTitle { get; }
        IAtom<string> questText { get; }
        IAtom<string> questNumber { get; }
        IAtom<float> questProgress { get; }
        IAtom<bool> questCanClose { get; }
        void OnSoundClick();
        void OnEffectsClick();
        void OnLangClick();
        void OnRestoreClick();
        void OnSocialClick();
        void OnAuthorsClick();
        void OnHomeClick();
        void OnResetClick();
        void OnSkipQuestClick();
    }
}
