public class SpinState : State
{
}
