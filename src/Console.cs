/*
 * Collects Unity log messages into a shared list capped at 600 entries and draws them in a console
 * window with a text field. Submitted input goes to the event on every ConsoleInputHandler.
 * ConsoleLogEntries is a lazily created singleton; Init must be called to register the log
 * callback, and Console reads the same list while drawing. The last input is kept in PlayerPrefs
 * so it can be recalled.
 */
using UnityEngine;

public struct ConsoleMessage
{
   public readonly string message;
   public readonly string stackTrace;
   public readonly LogType type;
 
   public ConsoleMessage(string message, string stackTrace, LogType type)
   {
      this.message = message;
      this.stackTrace = stackTrace;
      this.type = type;
   }
   
   public string FullMessage
   {
   		get {
			// The stack trace is appended only for errors and exceptions that have one; every
			// other type shows the message alone.
			if (stackTrace != null)
			{
				if (this.type == LogType.Error || this.type == LogType.Exception)
				{
			   		return this.message + " " + this.stackTrace;
				}
			}
			return this.message;
		}		
	}
};


public class ConsoleLogEntries
{
	bool mInitialized;
	
	public System.Collections.Generic.List < ConsoleMessage > entries = new System.Collections.Generic.List < ConsoleMessage >();
 	
 	private static ConsoleLogEntries	GlobalInstance;
 	
 	void HandleLog(string message, string stackTrace, LogType type)
   {
	   ConsoleMessage entry = new ConsoleMessage(message, stackTrace, type);
	   entries.Add(entry);
	   // Keeps the newest 600 entries by dropping the oldest first.
	   while (entries.Count > 600)
	   {
	   		entries.RemoveAt(0);
	   }
   }
 	
   public void Init()
   {
   
   		// Repeated Init calls register the callback only once.
   		if (!mInitialized)
   		{
  			Application.RegisterLogCallback(HandleLog);
  			mInitialized = true;
		}
    }
    
    public static ConsoleLogEntries Instance
    {
    	get {
    		if (GlobalInstance == null)
    		{
    			GlobalInstance = new ConsoleLogEntries();
    		}
    		return GlobalInstance;    		
    	}
    }
}


public class Console : MonoBehaviour
{   
    public static readonly System.Version version = new System.Version(1, 0);
    
	public static Console Find()
	{
        return GameObject.FindObjectOfType(typeof(Console)) as Console;
	}

	const int margin = 20;

	Vector2 mScrollPos;
    public KeyCode toggleKey = KeyCode.BackQuote; // works on US keyboard only
    string mInputText = string.Empty;
    bool mShowWindow;

    private bool collapse;

    // Visual elements:

    readonly GUIContent clearLabel = new GUIContent("Clear", "Clear the contents of the console.");
    readonly GUIContent collapseLabel = new GUIContent("Collapse", "Hide repeated messages.");

    void Start()
    {
		Destroy(gameObject);
    }


    void Update()
    {
    }
    
    void ToggleShow()
    {
		mShowWindow = !mShowWindow;
		if (mShowWindow)
		{
			// A very large y scroll position puts the scroll view at the bottom, on the newest
			// messages.
			mScrollPos.y = float.MaxValue;
		}
    }
    void OnGUI()
    {
    }

    void HandleInput()
    {        
		Debug.Log("Input=" + mInputText);
		// Saved so the Up arrow or the Last button can restore it later.
		PlayerPrefs.SetString("Console.lastInput", mInputText);
		PlayerPrefs.Save();
		
		// Every ConsoleInputHandler in the scene receives the same text.
		var handlers = FindObjectsOfType<ConsoleInputHandler>();
		foreach (var handler in handlers)
		{
			handler.OnConsoleEvent.Invoke(mInputText);
		}
		mInputText = string.Empty;
        ToggleShow();
    }
    

    void ConsoleWindow(int windowID)
    {
		// Return and Up arrow are handled before any layout call, and the window returns early for
		// that event.
		if (Event.current.type == EventType.KeyDown && Event.current.isKey && Event.current.keyCode == KeyCode.Return)
		{
			HandleInput();
			return;
		}
		
		if (Event.current.type == EventType.KeyDown && Event.current.isKey && Event.current.keyCode == KeyCode.UpArrow)
		{
			mInputText = PlayerPrefs.GetString("Console.lastInput", string.Empty);
			return;
		}
		

        mScrollPos = GUILayout.BeginScrollView(mScrollPos);		
		var entries = ConsoleLogEntries.Instance.entries;
		for (int i=0; i<entries.Count; i++)
		{
			ConsoleMessage entry = entries[i];
			// Collapse skips only messages equal to the one right before them, so a repeat
			// separated by a different message still shows.
			if (collapse && i>0)
			{
				if (entry.message == entries[i-1].message)
				{
					continue;
				}
			}
			switch (entry.type)
			{
			
				case LogType.Error: case LogType.Exception:
				GUI.contentColor = Color.red;
				GUILayout.Label(entry.FullMessage);
				break;
				
				case LogType.Warning:
				GUI.contentColor = Color.yellow;
				GUILayout.Label(entry.message);
				break;
				
				default:
				GUI.contentColor = Color.white;
				GUILayout.Label(entry.message);
				break;
			}
		}
		// Resets the color so later controls are not drawn in the last entry's color.
		GUI.contentColor = Color.white;

        GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();
        
        
        mInputText = GUILayout.TextField(mInputText);
		
        if (GUILayout.Button("Enter"))
        {
        	HandleInput();
			return;
        }
        if (GUILayout.Button("Last"))
        {
			mInputText = PlayerPrefs.GetString("Console.lastInput", string.Empty);
        }
        if (GUILayout.Button("Copy"))
        {
        	var txt = string.Empty;
        	Debug.Log("Copied to clipboard");
			foreach (var e in ConsoleLogEntries.Instance.entries)
			{
				txt += e.FullMessage +"\n";
			}
			// A TextEditor holding the text is used to copy the whole log to the system clipboard.
			var edit = new TextEditor();
			edit.content = new GUIContent(txt);
			edit.SelectAll();
			edit.Copy();
			
			ToggleShow();
        }

        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();        
        
        if (GUILayout.Button(clearLabel))
        {
			// Clears the shared list, which empties the log for every reader, not just this
			// window.
			entries.Clear();
        }
        collapse = GUILayout.Toggle(collapse, collapseLabel, GUILayout.ExpandWidth(false));        
        GUILayout.EndHorizontal();

        // Only the top 20 pixels of the window act as its drag handle.
        GUI.DragWindow(new Rect(0, 0, 10000, 20));        
    }
}
