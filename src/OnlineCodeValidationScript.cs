/*
 * Takes a code split across three text fields, validates it online, and passes it on to
 * registration. Start installs filters that uppercase each field, and the first two filters move
 * focus to the next field once it is full.
 */
using UnityEngine;

public class OnlineCodeValidationScript : StartMenuScreen
{
    public GuiTextField CodeField1;
    public GuiTextField CodeField2;
    public GuiTextField CodeField3;

    public void Start()
    {
        base.Start();

        CodeField1.Filter = (f,s) => { 
            s = s.ToUpper();
            if( s.Length == f.MaxLength )
                GUI.FocusControl("code2");
            return s; 
        };


        CodeField2.Filter = (f,s) => { 
            s = s.ToUpper();
            if( s.Length == f.MaxLength )
                GUI.FocusControl("code3");
            return s; 
        };

        CodeField3.Filter = (f,s) => { 
            s = s.ToUpper();
            return s; 
        };
    }

    public void PerformValidation()
    {
        // Save early, in case we need to try again
        CodeField1.SavePrefs();
        CodeField2.SavePrefs();
        CodeField3.SavePrefs();

        string fullcode = CodeField1.text + CodeField2.text + CodeField3.text;

        ValidateCode( fullcode );
    }

    public void ValidateCode( string code )
    {
        WWW www = OnlineInfoManager.Instance.getCodeValidationWww( code );

        PerformNetworkScript.Init( "Code Validation", "Validating code...",
            www,
            (PerformNetworkScript script, string wtext) => 
            {
                // On success, the code is handed to OnlineRegisterScript as a "regcode", and the
                // returned string names the register screen to open.
                OnlineRegisterScript.Init( "regcode", code, null, null );
                return "s:OnlineRegisterScreen";
            }, true );

        LoadMenu("PerformNetworkScreen");
    }
}
