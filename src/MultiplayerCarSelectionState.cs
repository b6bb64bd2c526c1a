public class MultiplayerCarSelectionState : State
{
}
