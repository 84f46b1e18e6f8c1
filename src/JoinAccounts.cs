using UnityEngine;

/// <summary>
/// Popup content offering to join the new registration with an existing account; shows the login
/// just chosen.
/// </summary>
public class JoinAccounts : MonoBehaviour
{
    public UILabel userLoginLabel;

    public void SetUserLoginText(string login)
    {
        userLoginLabel.text = login;
    }
}
