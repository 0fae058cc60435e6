/*
 * Steps a player through tutorial pages on a panel. Awake opens it when the "Tutorial" pref is
 * absent, and TutGo reopens it from page zero. View shows the image and localized text for the
 * current id, and NextTask hides that image and advances.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    public GameObject tutPanel;
    public Text descriptionText;
    public GameObject[] images;
    int id;
    void Awake()
    {
        if (ProtectedPrefs.HasKey("Tutorial") == false)
        {
            tutPanel.SetActive(true);
            id = 0;
            View();
        }
    }
    void View()
    {
        // id can reach images.Length after the last advance, so this skips the image while the
        // switch still runs.
        if(id < images.Length)
        {
            images[id].SetActive(true);
        }
        switch(id)
        {
            case 0:
            descriptionText.text = Localization.GetText("BellTut");
            break;
            case 1:
            descriptionText.text = Localization.GetText("InvTut");
            break;
            case 2:
            descriptionText.text = Localization.GetText("CraftsTut");
            break;
            case 3:
            descriptionText.text = Localization.GetText("HookTut");
            break;
            case 4:
            descriptionText.text = Localization.GetText("HammerTut");
            break;
            case 5:
            descriptionText.text = Localization.GetText("AxeTut");
            break;
            case 6:
            descriptionText.text = Localization.GetText("FilterTut");
            break;
            case 7:
            descriptionText.text = Localization.GetText("CookTut");
            break;
            case 8:
            descriptionText.text = Localization.GetText("CamTut");
            // Quitting before this page leaves the key unset, so Awake reopens the tutorial next
            // start.
            ProtectedPrefs.SetInt("Tutorial", 1);
            break;
        }
    }
    public void NextTask()
    {
        // At images.Length the panel closes and id stops growing, yet View still runs.
        if(id < images.Length)
        {
            images[id].SetActive(false);
            id++;
        }
        else
        {
            tutPanel.SetActive(false);
        }
        View();
    }
    public void TutGo()
    {
        tutPanel.SetActive(true);
        id = 0;
        View();
    }
}
