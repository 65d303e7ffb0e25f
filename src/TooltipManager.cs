using TMPro;
using UnityEngine;

public class TooltipManager : MonoBehaviour {


    public static TooltipManager _instance; // static referrence to intance of class
    public TextMeshProUGUI textComponent;
    public Camera mainCamera;
    void Awake ()
    {
        if (_instance != null && _instance != this) // if it is not null and it's not the same object then it's already created in an additive scene
        {
            Debug.Log("A tooltip Manager already are in the scene destroying the new one");
            Destroy(gameObject); // destroy the duplicate instance 
        }
        else
        {
            _instance = this; // set instance to new object

        }
    }
    void Start()
    {
        Cursor.visible = true; // show the cursor
        // The tooltip starts hidden; SetAndShowToolTip turns it back on.
        gameObject.SetActive(false); //hide the tooltip
    }

    // Update is called once per frame
    void Update () {

        // The tooltip follows the mouse every frame while active, placed 2 pixels above the
        // cursor.
        Vector3 mousePosition = Input.mousePosition; // follow mouse
        mousePosition.y = mousePosition.y+2; 
        mousePosition.z = 0.9f; // elevate above other UI
        transform.position = mainCamera.ScreenToWorldPoint(mousePosition); // set the new position
    
        
    }
    public void SetAndShowToolTip(string message)
    {
        gameObject.SetActive(true); // ensure the tooltip is activeated
        textComponent.text = message; // update its text with the message
    }
        public void HideToolTip ()
    {
        gameObject.SetActive(false); // hide it!
        textComponent.text = string.Empty; // clear the text
    }
}
