/*
 * Networked per-player object: the server grants roles and the party-owner flag, and Mirror
 * replicates them to clients. On the owning client it registers itself as the static me and, once
 * the game scene is loaded, caches the camera and battle manager and asks the server to bind its
 * civilization. Each frame in that scene it copies money and time units into the spell canvas and
 * reads keyboard and mouse input. That input moves or orbits the camera, selects objects by
 * raycast, and sends commands. The server runs those commands only if the player holds the
 * party-owner or MJ flag.
 */
using Mirror;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SimpleJSON;



public class PlayerController : NetworkBehaviour
{
    #region Attributs
    /// <summary>
    /// Matched on the server against each civilization's playerName by LinkCivilization.
    /// </summary>
    [SyncVar] public string loginName;
    public Camera mainCamera;
    public LayerMask selectionMask; 
    public RoomBattleManager roomBattleManager;
    public GameObject selectedObject;
    [SyncVar] public Civilization civilization;
    public PlayerData playerData;
    /// <summary>
    /// Set only by the owning instance in Start, so it points at the local player.
    /// </summary>
    public static PlayerController me;
    public bool activTurn;

    /// <summary>
    /// The hook runs when the replicated value changes and forwards it only on the owning client.
    /// </summary>
    [SerializeField] [SyncVar(hook = nameof(AuthorityHandlePartyOwnerStateUpdated))] private bool isPartyOwner;
    [SyncVar] public bool isMJ;
    [SyncVar] public bool isAdventurer;

    public static event Action<bool> AuthorityOnPartyOwnerStateUpdated;
    public static event Action ClientOnInfoUpdated;

    public float moveSpeedCamera = 15.0f;

    /// <summary>
    /// Roles only ever switch on: unknown strings and repeated entries are ignored, and nothing
    /// here sets isMJ or isAdventurer back to false.
    /// </summary>
    [Server]
    public void GiveRolesToPlayer(JSONArray roles)
    {
        // Vérifier si le réseau est actif
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void PlayerController::GiveRolesToPlayer(SimpleJSON.JSONArray)' called when server was not active");
            return;
        }

        // Parcourir les rôles un par un
        foreach (JSONNode role in roles)
        {
            // Déterminer quel rôle a été reçu
            switch ((string)role)
            {
                case "MJ":
                    isMJ = true;
                    break;
                case "Adventurer":
                    isAdventurer = true;
                    break;
            }
        }


    }
    #endregion


    #region Messages
    private void AuthorityHandlePartyOwnerStateUpdated(bool oldState, bool newState)
    {
        if (!isOwned) { return; }

        AuthorityOnPartyOwnerStateUpdated?.Invoke(newState);
    }

    public bool GetIsPartyOwner()
    {
        return isPartyOwner;
    }

    [Server]
    public void SetPartyOwner(bool state)
    {
        // Vérifier si le réseau est actif
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void PlayerController::SetPartyOwner(System.Boolean)' called when server was not active");
            return;
        }

        isPartyOwner = state;
    }

    /// <summary>
    /// Runs on the server, so the isPartyOwner check uses the server's value.
    /// </summary>
    [Command]
    public void CmdStartGame()
    {
        if (!isPartyOwner) { return; }

        ((MyNetworkManager)NetworkManager.singleton).StartGame();
    }

    /// <summary>
    /// Keeps this object alive across scene loads, so the ClientOnSceneLoaded subscription made in
    /// Start survives the switch to the game scene.
    /// </summary>
    private void Awake() => DontDestroyOnLoad(this);

    /// <summary>
    /// Only the owner goes on. Outside the game scene it waits for the scene-loaded event; if it is
    /// already in the game scene it initialises at once.
    /// </summary>
    public void Start()
    {
        ClientOnInfoUpdated?.Invoke();
        if (!isOwned) { return; }



        if(SceneManager.GetActiveScene().name != "gameScene")
        {
            me = this;
            MyNetworkManager.ClientOnSceneLoaded += OnSceneLoaded;
        }
        else
        {
            me = this;
            OnSceneLoaded();
        }


    }

    private void OnDestroy()
    {
        // Removing a handler that was never added is harmless, so non-owned instances can run this
        // too.
        MyNetworkManager.ClientOnSceneLoaded -= OnSceneLoaded;
    }

    public override void OnStartClient()
    {
        // On a host the server side is active, so the client-side list add is skipped here.
        if (NetworkServer.active) { return; }

        ((MyNetworkManager)NetworkManager.singleton).Players.Add(this);
    }

    public override void OnStopClient()
    {
        ClientOnInfoUpdated?.Invoke();

        if (!isClientOnly) { return; }

        ((MyNetworkManager)NetworkManager.singleton).Players.Remove(this);
    }


    

    private void Update()
    {
        if (SceneManager.GetActiveScene().name == "gameScene")
        {
            if (isOwned)
            {
                if (CanvasSpell.canvasSpell != null)
                {
                    CanvasSpell.canvasSpell.money.text = playerData.money.ToString();
                    CanvasSpell.canvasSpell.timeUnit.text = playerData.timeUnit.ToString();
                }

                DetectInput();
            }
        }
    }

    /// <summary>
    /// A command run on the server. The first civilization whose playerName equals loginName gets
    /// this client's authority and becomes the synced civilization. With no match, civilization is
    /// left unchanged.
    /// </summary>
    [Command]
    public void LinkCivilization()
    {
        foreach (Civilization civ in Civilization.civilizations)
        {

            if(civ.playerName == loginName)
            {
                civ.netIdentity.AssignClientAuthority(connectionToClient);
                civilization = civ;
                return;
            }
        }
    }

    /// <summary>
    /// Fills mainCamera and roomBattleManager, which DetectInput, FindTarget and
    /// PlayerControllerSpawnUnit use later.
    /// </summary>
    private void OnSceneLoaded()
    {
        if (SceneManager.GetActiveScene().name == "gameScene" && isOwned)
        {
            roomBattleManager = RoomBattleManager.roomBattleManager;
            mainCamera = Camera.main;

            LinkCivilization();
        }
    }

    /// <summary>
    /// Movement angle is 270° minus yaw, so (-cos, 0, -sin) points along the camera's horizontal
    /// forward. At yaw 0 the angle is 270°, giving (0,0,1); at yaw 90 it is 180°, giving (1,0,0).
    /// </summary>
    private void DetectInput()
    {
        if(Input.GetKey("z"))
        {
            float angle = (270 * Mathf.Deg2Rad) - ConvertToRadian(mainCamera.gameObject.transform.rotation.eulerAngles.y);
            mainCamera.gameObject.transform.position += moveSpeedCamera * Time.deltaTime * (new Vector3(-Mathf.Cos(angle),0f,-Mathf.Sin(angle)));
        }

        if(Input.GetKey("s"))
        {
            float angle = (270 * Mathf.Deg2Rad) - ConvertToRadian(mainCamera.gameObject.transform.rotation.eulerAngles.y);
            mainCamera.gameObject.transform.position += moveSpeedCamera * Time.deltaTime * (new Vector3(Mathf.Cos(angle),0f,Mathf.Sin(angle)));
        }

        // q and d use the perpendicular vectors, moving left and right of the view. At yaw 0, q
        // gives (-1,0,0).
        if(Input.GetKey("q"))
        {
            float angle = (270 * Mathf.Deg2Rad) - ConvertToRadian(mainCamera.gameObject.transform.rotation.eulerAngles.y);
            mainCamera.gameObject.transform.position += moveSpeedCamera * Time.deltaTime * (new Vector3(Mathf.Sin(angle),0f,-Mathf.Cos(angle)));
        }

        if(Input.GetKey("d"))
        {
            float angle = (270 * Mathf.Deg2Rad) - ConvertToRadian(mainCamera.gameObject.transform.rotation.eulerAngles.y);
            mainCamera.gameObject.transform.position += moveSpeedCamera * Time.deltaTime * (new Vector3(-Mathf.Sin(angle),0f,Mathf.Cos(angle)));
        }

        // Pitch only increases, at moveSpeedCamera × 12.5 degrees per second (187.5 with the
        // default 15), and is not clamped.
        if(Input.GetKey("p"))
        {
            Vector3 cameraRotation = mainCamera.gameObject.transform.rotation.eulerAngles;

            float newAngle = cameraRotation.x + moveSpeedCamera * 5.0f * 2.5f * Time.deltaTime;

            cameraRotation.x = newAngle;

            mainCamera.gameObject.transform.rotation =  Quaternion.Euler(cameraRotation);
        }

        // a and e turn yaw by moveSpeedCamera × 2.5 degrees per second, 37.5 by default, and shift
        // the camera so it orbits the ground point at the centre of view.
        if(Input.GetKey("a"))
        {
            Vector3 cameraPosition = mainCamera.gameObject.transform.position;
            Vector3 cameraRotation = mainCamera.gameObject.transform.rotation.eulerAngles;

            float newAngle = cameraRotation.y + moveSpeedCamera * 2.5f * Time.deltaTime;

            // The offset must be computed before cameraRotation.y is overwritten, because
            // CalculateNewCameraPosition reads the old yaw from it.
            mainCamera.gameObject.transform.position += CalculateNewCameraPosition(cameraPosition, cameraRotation, newAngle);
            cameraRotation.y = newAngle;

            mainCamera.gameObject.transform.rotation =  Quaternion.Euler(cameraRotation);
        }

        if(Input.GetKey("e"))
        {
            Vector3 cameraPosition = mainCamera.gameObject.transform.position;
            Vector3 cameraRotation = mainCamera.gameObject.transform.rotation.eulerAngles;

            float newAngle = cameraRotation.y - moveSpeedCamera * 2.5f * Time.deltaTime;
            

            mainCamera.gameObject.transform.position += CalculateNewCameraPosition(cameraPosition, cameraRotation, newAngle);
            cameraRotation.y = newAngle;

            mainCamera.gameObject.transform.rotation =  Quaternion.Euler(cameraRotation);
        }

        if (Input.GetKeyDown("b"))
        {
            PlayerControllerSpawnUnit();

        }

        if (Input.GetKeyDown("n"))
        {
            PlayerControllerEndTurn();
        }

        if (Input.GetKeyDown("c"))
        {
            PlayerControllerConstruction();
        }

        if (Input.GetKeyDown("m"))
        {
            if(selectedObject == null) { return; }
            Hex hex = selectedObject.GetComponent<Hex>();
            if (hex != null)
            {
                // Nettoyage pour enlever le hexagone et ses bordures
                hex.Deselect();

                // Set the hex type to Obstacle
                CmdEditCell(hex.hexCoords, HexType.Obstacle);
            }
        }

        if (Input.GetKeyDown("r")) 
        {

            if(selectedObject == null) { return; }
            Hex hex = selectedObject.GetComponent<Hex>();
            if (hex != null)
            {
                // Nettoyage pour enlever le hexagone et ses bordures
                hex.Deselect();

                // Enverser la route si elle existe ou en crée une nouvelle sinon
                CmdChangeRoad(hex.hexCoords);
            }
        }


        // Clicks over UI elements are ignored. Each return here leaves DetectInput, skipping the
        // checks after it for this frame.
        if (Input.GetMouseButtonDown(0))
        {
            if (EventSystem.current.IsPointerOverGameObject()) { return; }

            Vector3 mousePosition = Input.mousePosition;
            HandleLeftClick(mousePosition);
        }

        if (Input.GetMouseButton(1)) 
        {
            if (EventSystem.current.IsPointerOverGameObject()) { return; }

            Vector3 mousePosition = Input.mousePosition;
            HandleRightClickHeld(mousePosition);
        }

        if (Input.GetMouseButtonUp(1))
        {
            if (EventSystem.current.IsPointerOverGameObject()) { return; }

            Vector3 mousePosition = Input.mousePosition;
            HandleRightClickReleased(mousePosition);
        }
    }

    /// <summary>
    /// The first value is the horizontal distance to the ground point the camera looks at: y ×
    /// tan(90° − pitch). With y 10 and pitch 45° it is 10, and it grows without bound as pitch
    /// nears 0. The camera sits at pivot + distance·(cos a, sin a). Replacing the old angle with
    /// the new one therefore yields the shift that keeps that pivot fixed.
    /// </summary>
    private Vector3 CalculateNewCameraPosition(Vector3 currentCameraPosition, Vector3 currentCameraRotation, float newRotationAngle)
    {
        float height = currentCameraPosition.y*Mathf.Tan(Mathf.PI/2 - ConvertToRadian(currentCameraRotation.x));

        float angleTranslation = (270 * Mathf.Deg2Rad) - ConvertToRadian(newRotationAngle);

        float angleInitialPosition = (270 * Mathf.Deg2Rad) - ConvertToRadian(currentCameraRotation.y);

        float xTranslation = Mathf.Cos(angleTranslation) - Mathf.Cos(angleInitialPosition);
        float zTranslation = Mathf.Sin(angleTranslation) - Mathf.Sin(angleInitialPosition);

        Vector3 translation = new Vector3(xTranslation, 0f, zTranslation);

        return translation* height;
    }

    private float ConvertToRadian(float angle)
    {
        return (Mathf.Deg2Rad * angle);
    }

    /// <summary>
    /// A miss keeps the current selection. A hit clears the flag on the old object, then sets it on
    /// the new one.
    /// </summary>
    private void HandleLeftClick(Vector3 mousePosition)
    {
        if(FindTarget(mousePosition, out var foundObject))
        {
            SetSelected(selectedObject, false);
            selectedObject = foundObject;
            SetSelected(selectedObject, true);
        }
    }

    /// <summary>
    /// Called every frame the right button is held, so the path preview follows the cursor.
    /// </summary>
    private void HandleRightClickHeld(Vector3 mousePosition)
    {
        if (selectedObject == null) { return; }

        Unit unit = selectedObject.GetComponent<Unit>();

        // Check de nullité, l'objet sélectionné n'est pas obligatoirement une unité (peut être un hexagone)
        if (unit == null) { return; }

        // Récupérer l'objet visé
        if (FindTarget(mousePosition, out var foundObject))
        {
            Hex hex = foundObject.GetComponent<Hex>();

            // Check de la nullité
            if (hex == null) { return; }

            // On affiche le chemin entre l'unité sélectionnée et l'hexagone
            unit.rangeSystem.ShowPath(hex.hexCoords);
        }
    }

    /// <summary>
    /// No coordinates are passed; the move is triggered on the selected unit alone.
    /// </summary>
    private void HandleRightClickReleased(Vector3 mousePosition)
    {
        if (selectedObject == null) { return; }

        Unit unit = selectedObject.GetComponent<Unit>();

        if (unit == null) { return; }

        unit.Move();
    }

    private void SetSelected(GameObject selectedObject, bool isSelected)
    {
        if (selectedObject == null) { return; }

        ICanBeSelected selectableObject = selectedObject.GetComponent<ICanBeSelected>();

        if (selectableObject != null)
        {
            selectableObject.IsSelected = isSelected;
        }
    }

    /// <summary>
    /// Casts up to 200 units and hits only layers in selectionMask. The result is the collider's
    /// own GameObject.
    /// </summary>
    private bool FindTarget(Vector3 mousePosition, out GameObject result)
    {
        Ray ray = mainCamera.ScreenPointToRay(mousePosition);

        if (Physics.Raycast(ray, out var hit, 200.0f, selectionMask))
        {
            result = hit.collider.gameObject;
            return true;
        }

        result = null;
        return false;
    }

    /// <summary>
    /// Each call adds more listeners, so calling it repeatedly makes one click run the action
    /// several times.
    /// </summary>
    public void CanvasChangeSpell()
    {
        CanvasSpell.canvasSpell.button9.onClick.AddListener(PlayerControllerSpawnUnit);
        CanvasSpell.canvasSpell.button10.onClick.AddListener(PlayerControllerConstruction);
        CanvasSpell.canvasSpell.button3.onClick.AddListener(() => CharacterGlobal.characterGlobal.characterGlobalUI.SetActive(true));
        JobUI.jobUI.ChangeJobCanvas();
    }

    private void PlayerControllerSpawnUnit()
    {
        if (selectedObject == null) { return; }

        Hex hex = selectedObject.GetComponent<Hex>();
        if (hex != null)
        {
            civilization.CommandSpawnUnit(hex.hexCoords, roomBattleManager);
        }
    }

    public void PlayerControllerEndTurn()
    {
        civilization.CmdEndTurn();
    }

    /// <summary>
    /// Acts only on a settler this client owns and runs the first entry of its authorized actions.
    /// </summary>
    public void PlayerControllerConstruction()
    {
        if (selectedObject == null) { return; }

        Settler settlerUnit = selectedObject.GetComponent<Settler>();
        if (settlerUnit != null)
        {
            if (!settlerUnit.isOwned) { return; }
            settlerUnit.unitAuthorizedActions[0].ExecuteAction();
        }
    }

    /// <summary>
    /// Executed on the server and ignored unless the sender has the MJ role; the m key sends
    /// Obstacle for the selected hex.
    /// </summary>
    [Command]
    public void CmdEditCell(Vector3Int coords, HexType hexType)
    {
        if (!isMJ) { return; }

        MapBuilder.mapbuilder.ServerChangeHex(coords, hexType);
    }

    [Command]
    public void CmdChangeRoad(Vector3Int coords)
    {
        if (!isMJ) { return; }

        MapBuilder.mapbuilder.ServerChangeRoad(coords);
    }

    #endregion
}
