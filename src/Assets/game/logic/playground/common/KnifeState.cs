/*
 * The knife's life cycle: idle, in the air, stuck in the ground, or fallen and then falling.
 */
namespace Assets.game.logic.playground.common
{
    public enum KnifeState
    {
        Idle,
        Flying,
        Grounded,
        FreeFalling,
        Fallen
    }
}
