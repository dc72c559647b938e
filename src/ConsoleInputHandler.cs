using UnityEngine;
using UnityEngine.Events;

public class ConsoleInputHandler: MonoBehaviour
{
    public ConsoleEvent OnConsoleEvent; // a callback event
    
	// boilerplate because generics and the unity editor don't mix
	[System.Serializable]
	public class ConsoleEvent : UnityEvent<string> {}    
}	
