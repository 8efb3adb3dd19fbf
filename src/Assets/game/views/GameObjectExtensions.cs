/*
 * Wraps a tween in a sequence and returns a Future that completes when that sequence ends, whether
 * it finishes or is cancelled, so callers cannot tell the two outcomes apart. The second overload
 * also cancels whatever tween the caller's slot holds and stores the new sequence in that slot, so
 * repeated calls replace a running animation instead of stacking on it.
 */
using CodeWriter.Tweening;
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views
{
    public static class GameObjectExtensions
    {
        public static Future StartTweenAsFuture(this GameObject go, TweenBase tween,
            TweenStartMode startMode = TweenStartMode.AutoChoice)
        {
            var sequence = Tween.sequence(tween);
            var completer = new Completer();
            sequence.externComplete = () => { completer.Complete(); };
            sequence.externCancel = () => { completer.Complete(); };
            go.StartTween(sequence, startMode);
            return completer.future;
        }


        public static Future StartTweenAsFuture(this GameObject go, TweenBase tween, ref TweenBase currentTween,
            TweenStartMode startMode = TweenStartMode.AutoChoice)
        {
            // A null slot means nothing is running yet. Cancelling before the new start fires the
            // old sequence's cancel callback, so a Future returned by an earlier call completes at
            // this point.
            if (currentTween != null)
            {
                currentTween.Cancel();
            }

            var sequence = Tween.sequence(tween);
            // The slot receives the wrapping sequence rather than the tween passed in, so a later
            // call cancels the whole sequence.
            currentTween = sequence;
            var completer = new Completer();
            sequence.externComplete = () => { completer.Complete(); };
            sequence.externCancel = () => { completer.Complete(); };
            go.StartTween(sequence, startMode);
            return completer.future;
        }

    }
}
