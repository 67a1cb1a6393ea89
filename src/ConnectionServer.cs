/*
 * Bundles an HTTP connection with a float time and an event name, all set by the constructor.
 */
using UnityEngine;
using SimpleJSON;

public class ConnectionServer {
	public Communication.HttpConnection connection;
	public float time;
	public string eventName;
		
	public ConnectionServer(Communication.HttpConnection theConnection, float theTime, string theEventName) {
		connection = theConnection;
		time = theTime;
		eventName = theEventName;
	}
}
