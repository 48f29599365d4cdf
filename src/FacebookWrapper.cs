/*
 * Publishes an Open Graph action for the current user when the Facebook session is valid, and does
 * nothing otherwise. It maps the object type name to an object URL under a fixed base location and
 * posts that single parameter to a path of the form /me/namespace:action.
 */
using System;
using System.Collections.Generic;
using TeenPatti.Facebook;
using UnityEngine;

public class FacebookWrapper
{
        private const string OPEN_GRAPH_OBJECTS_LOCATION = "http://cardgame.example/content/opengraph/";
        private const string APP_NAMESPACE = "YOUR_APP_NAMESPACE";

        public static void PublishOpenGraphAction(FbOpenGraphAction openGraphAction)
        {
            if (FacebookCombo.isSessionValid())
            {
                var objectType = openGraphAction.ObjectType.ToString();
                var objectUrl = OPEN_GRAPH_OBJECTS_LOCATION + FbOpenGraphObjectTypeHelper.ObjectURL(openGraphAction.ObjectType, openGraphAction.Param);

                var dict = new Dictionary<string, object>() { { objectType, objectUrl } };
                var postUrl = "/me/" + string.Format("{0}:{1}", APP_NAMESPACE, openGraphAction.ActionType);

                // The outcome is only logged, so callers are never told whether publishing failed.
                Facebook.instance.post(postUrl, dict, (error, response) =>
                    {
                        if (String.IsNullOrEmpty(error))
                            Debug.Log("Published OG " + postUrl + " " + objectType + ":" + objectUrl);
                        else
                            Debug.Log("Error while publishing OG " + openGraphAction.ToString() + " error: " + error);
                    });
            }
        }

}
