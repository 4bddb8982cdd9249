using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NavButtonManager : MonoBehaviour
{
    public List<Button> buttons = new List<Button>();
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Children are fetched again each call, so buttons spawned later are included too.
    /// </summary>
    public void SetAsActiveButton(Button activeButton)
    {
        buttons.Clear();
        buttons = GetComponentsInChildren<Button>().ToList();

        foreach (Button button in buttons)
        {
            button.interactable = true;
        }

        // Disabling the chosen button marks it as the current one; every other button stays
        // clickable.
        activeButton.interactable = false;
    }
}
