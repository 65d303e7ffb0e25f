/*
 * Drives the lobby screen on each client by reacting to static networking events. Connecting swaps
 * the login panel for the lobby, party-owner updates toggle the start button, and player-info
 * updates refill the name slots. Start subscribes the handlers and OnDestroy removes them, so the
 * static events never call into a destroyed menu. The buttons call StartGame, which sends a
 * command through the local player's PlayerController, and LeaveLobby, which shuts down the host
 * or the client.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Mirror;
using System.Collections.Generic;

public class LobbyMenu : MonoBehaviour
{
    [SerializeField] private GameObject lobbyUI = null;
    [SerializeField] private Button startGameButton = null;
    [SerializeField] private GameObject loginNamePanel = null;
    [SerializeField] private MainMenu MainMenu;
    [SerializeField] private TMP_Text[] playerNameTexts = new TMP_Text[4];

    private void Start()
    {
        MyNetworkManager.ClientOnConnected += HandleClientConnected;
        PlayerController.AuthorityOnPartyOwnerStateUpdated += AuthorityHandlePartyOwnerStateUpdated;
        PlayerController.ClientOnInfoUpdated += ClientHandleInfoUpdtaed;

    }

    private void HandleClientConnected()
    {
        lobbyUI.SetActive(true);
        loginNamePanel.SetActive(false);
    }

    private void AuthorityHandlePartyOwnerStateUpdated(bool state)
    {
        startGameButton.gameObject.SetActive(state);
    }

    public void StartGame()
    {
        // Assumes a connected client whose player object has a PlayerController; otherwise this
        // line throws.
        NetworkClient.connection.identity.GetComponent<PlayerController>().CmdStartGame();
    }

    private void OnDestroy()
    {
        MyNetworkManager.ClientOnConnected -= HandleClientConnected;
        PlayerController.AuthorityOnPartyOwnerStateUpdated -= AuthorityHandlePartyOwnerStateUpdated;
        PlayerController.ClientOnInfoUpdated -= ClientHandleInfoUpdtaed;
    }

    public void LeaveLobby()
    {
        // When both flags are true this process is the host, so StopHost ends server and client
        // together. A plain client stops only itself and reloads the first scene.
        if (NetworkServer.active && NetworkClient.isConnected)
        {
            NetworkManager.singleton.StopHost();
        }
        else
        {
            NetworkManager.singleton.StopClient();
            SceneManager.LoadScene(0);
        }
        MainMenu.myNetworkManager = FindObjectOfType<MyNetworkManager>();
    }

    //Info client

    private void ClientHandleInfoUpdtaed()
    {
        List<PlayerController> Players = ((MyNetworkManager)MyNetworkManager.singleton).Players;
        // Slots are filled in player-list order, so 2 players and 4 texts give two names and two
        // waiting labels. Assumes there are no more players than text slots.
        for(int i = 0; i < Players.Count;i++)
        {
            playerNameTexts[i].text = Players[i].loginName;
        }
        for (int j = Players.Count; j < playerNameTexts.Length; j++)
        {
            playerNameTexts[j].text = "Waiting For Player...";
        }


    }
}
