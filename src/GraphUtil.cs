/*
 * Builds a Graph API picture path for a Facebook id, appending only the options given; for
 * example, id 42 with width 50 yields "/42/picture?g&width=50".
 */
using UnityEngine;

public class GraphUtil {
    public static string GetPictureQuery(string facebookID, int? width = null, int? height = null, string type = null, bool onlyURL = false)
    {
        string query = string.Format("/{0}/picture", facebookID);
        string param = width != null ? "&width=" + width.ToString() : string.Empty;
        param += height != null ? "&height=" + height.ToString() : string.Empty;
        param += type != null ? "&type=" + type : string.Empty;
        if (onlyURL)
            param += "&redirect=false";

        if (param != string.Empty)
            query += "?g" + param;

        return query;
    }
}
