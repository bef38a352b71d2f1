/// <summary>
/// Photon's callbacks as PhotonManager hands them on to the attached Menu or
/// MultiplayerGameController.
/// </summary>
public interface IPhotonCallbacks
{
    void ConnectedToPhoton();

    void ConnectedToMaster();

    void ConnectionFailed(string Reason);

    void ConnectionFail(DisconnectCause cause);

    void CreatedRoom();

    void JoinedRoom();

    void PhotonJoinRoomFailed(object[] codeAndMsg);

    void PhotonPlayerConnected(PhotonPlayer newPlayer);

    void PhotonPlayerDisconnected(PhotonPlayer otherPlayer);

    void OnPhotonPlayerActivityChanged(PhotonPlayer otherPlayer);

    void OnPhotonPlayerLeftRoom();

    void OnReceivedRoomListUpdate();
}
