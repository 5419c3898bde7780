/*
 * Opens outside pages from buttons: social and website links come from the global config, and the
 * troubleshooting link from localization, so it can differ by language.
 */
using UnityEngine;

public class SocialController : MonoBehaviour
{
    public LocalizeText TroubleshootingLoclizeText;

    public void FB()
    {
        Application.OpenURL(GlobalConfig.Instance.FacebookURL);
    }

    public void VK()
    {
        Application.OpenURL(GlobalConfig.Instance.VkURL);
    }

    public void Twitter()
    {
        Application.OpenURL(GlobalConfig.Instance.TwitterURL);
    }

    public void Website()
    {
        Application.OpenURL(GlobalConfig.Instance.Website);
    }

    public void Troubleshooting()
    {
        Application.OpenURL(LocalizationManager.Get("troubleshooting_url"));
    }

    public void Weibo()
    {
        Application.OpenURL(GlobalConfig.Instance.WeiboURL);
    }
}
