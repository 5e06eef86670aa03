using System.Text.RegularExpressions;
using UnityEngine;

public class AntiHotlink : MonoBehaviour
{
    public static string validH = "tmp.studio.example/"; //valid hostname
    public static string gotoifFail = "http://www.studio.example/?invalidHostCD2"; //URL to load when all fails

    public static void TestPiracy()
    {
        if (!Application.isWebPlayer)
            return;

        if (Application.absoluteURL.IndexOf("file://") == 0) //ignore when testing offline builds
            return;

        if (!ValidURL(Application.absoluteURL, validH)) //test HTML host
        {
            Application.OpenURL(gotoifFail + "!URL=" + Application.absoluteURL + "!");
            return;
        }

        if (!ValidURLSRC(Application.srcValue, validH)) //test unity embed SRC host
        {
            Application.OpenURL(gotoifFail + "!URL=" + Application.srcValue + "!");
            return;
        }

        //injects JS script into HTML to validate javascript communication and that HTML is on the same domain
        validH = validH.Replace(":80/", "");
        // The ':80/' removal changes the static field for later calls. validH is placed into a
        // JavaScript regex literal as it stands.
        string validateJS = "if(!document.location.host.match(/" + validH + "/i)){open(\"" + gotoifFail + "!LOC=\"+document.location+\"!\",\"_self\");}";
        Application.ExternalEval(validateJS);
    }

    static bool ValidURL(string URL, string validH)
    {
        URL = URL.ToLower();
        Regex r = new Regex("(?:http://|ajax://)(?:[\\w;:@&=+$,-]+@)?[\\ww;:@&=+$,-]*" + validH);
        Match m = r.Match(URL);
        if (m.Success)
            return true;

        if (URL.IndexOf("file://" + validH) == 0) //allow local file testing
            return true;

        return false;
    }

    /// <summary>
    /// Passes a validH match. Otherwise it rejects only the listed schemes, so any other host
    /// passes.
    /// </summary>
    static bool ValidURLSRC(string URL, string validH)
    {
        if (ValidURL(URL, validH))
            return true;

        //9.1.1 cross domain submission disable: (only in this function)
        if (URL.Contains("file://")) //unity web player loads unity3d files as local file://
            return false;
        if (URL.Contains("ajax://")) //bypass tricks
            return false;
        if (URL.Contains("filereader://"))
            return false;
        if (URL.Contains("fileblob://")) //URL.createObjectURL() may also fake the URL?
            return false;

        return true;
    }

}
