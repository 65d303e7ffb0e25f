using TMPro;
using UnityEngine;

/// <summary>
/// Login panel: the Host button starts the host with the login typed in the field.
/// </summary>
public class MainMenu : MonoBehaviour
{
    public MyNetworkManager myNetworkManager;
    public TMP_InputField loginInput;

    public void HostLobby()
    {
        // The manager built with this scene gives way to the one kept from an earlier lobby.
        if (myNetworkManager == null)
        {
            myNetworkManager = FindObjectOfType<MyNetworkManager>();
        }
        myNetworkManager.loginName = loginInput.text;
        myNetworkManager.StartHost();
    }
}
