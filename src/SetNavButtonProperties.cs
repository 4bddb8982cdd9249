/*
 * Registers a click handler on this button, so a press reports the button to the nearest
 * NavButtonManager among its parents.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetNavButtonProperties : MonoBehaviour
{
    private Button button;
    private NavButtonManager buttonManager;
    void Start()
    {
        buttonManager = GetComponentInParent<NavButtonManager>();
        button = GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            buttonManager.SetAsActiveButton(button);
        });

    }
    // Update is called once per frame
    void Update()
    {

    }

}
