/*
 * Coroutine that posts the device's unique identifier and the nonce type to the game server and
 * stores the response text in the container; a request error is thrown instead, so callers read
 * the container only after the coroutine finishes.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Retrieves a valid nonce from the server. 
/// </summary>
public class NonceRetriever
{
    public static IEnumerator retrieveNonce(NonceContainer nonceContainer, string nonceType)
    {
        WWWForm data = new WWWForm();
        data.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
        data.AddField("type", nonceType);
        
        WWW www = new WWW("https://game-server.example/racerunner/script_game/retrieveNonce.php", data);
        
        yield return www;
        
        if (!string.IsNullOrEmpty(www.error))
            throw new Exception("Could not retrieve nonce... " + www.error);
        
        nonceContainer.nonce = www.text;
    }

    public class NonceContainer
    {
        public string nonce;
    }
}
