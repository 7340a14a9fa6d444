using System;

/*
 * A piece of news for the player in the advisor's info list: a title, a text and what tapping it
 * does.
 */
public class HospitalAlert
{
    private string nameKey;

    private string descriptionKey;

    private Action alertAction;

    public HospitalAlert(string nameKey, string descriptionKey, Action alertAction)
    {
        this.nameKey = nameKey;
        this.descriptionKey = descriptionKey;
        this.alertAction = alertAction;
    }

    public string Name
    {
        get { return LocalizationManager.GetText(nameKey); }
    }

    public string Description
    {
        get { return LocalizationManager.GetText(descriptionKey); }
    }

    public void ExecuteAlertAction()
    {
        if (alertAction != null)
        {
            alertAction();
        }
    }
}
