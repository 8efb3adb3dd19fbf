/*
 * An alert box model: title, message and timer flag as atoms, two buttons that each have a text
 * atom and a click callback, and a close callback.
 */
using CodeWriter.Async;

namespace Assets.game.views.alertBox
{
    public interface IAlertBoxModel
    {
        IAtom<string> title { get; }
        IAtom<string> message { get; }
        IAtom<bool> timer { get; }
        IAlertBoxButtonModel positive { get; }
        IAlertBoxButtonModel negative { get; }
        void OnClose();
    }

    public interface IAlertBoxButtonModel
    {
        IAtom<string> text { get; }
        void OnClick();
    }
}
