public class MultiplayerDriveState : BaseDriveState
{
}
