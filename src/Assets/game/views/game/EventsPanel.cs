/*
 * Implements IEventsPanel without adding any members of its own.
 */
namespace Assets.game.views.game
{
    public class EventsPanel : IEventsPanel
    {
    }
}
