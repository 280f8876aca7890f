/*
 * Keeps one save manager alive across scene loads and reads or writes the playthrough count with
 * ES2, under the tag pt in GameData.sav. Save and Load branch on platform, then start the saving
 * icon if one was found under this object. Loading stores the value in curPt and then calls
 * SetPlaythroughsCount on the GameController; a missing file or folder creates a new file holding
 * 0. Saving writes the GameController's playthroughsCount, found and cached on demand by CheckGC.
 */
using UnityEngine;
using System;
using System.IO;

public class DataController : MonoBehaviour
{
    public enum Platform
    {
        win, mac, atari2600
    }

    public Platform platform;
    public GameController gmc;
    SavingIcon svIco;
    public bool debug_save, debug_load;

    public bool saving
    {
        get;
        private set;
    }

    /// <summary>
    /// Count from the last successful load, or 0 after a new save file is made.
    /// </summary>
    public int curPt
    {
        get;
        private set;
    }

    // Use this for initialization
    void Start ( )
    {
        // The tag count includes this object, so a copy brought in by a newly loaded scene finds
        // the persistent one and destroys itself. The return skips DontDestroyOnLoad, because
        // Destroy only takes effect at the end of the frame.
        if( GameObject.FindGameObjectsWithTag( "DataController" ).Length > 1 )
        {
            Destroy( gameObject );
            return;
        }

        DontDestroyOnLoad( gameObject );

        if( GetComponentInChildren<SavingIcon>() )
        {
            svIco = GetComponentInChildren<SavingIcon>();
        }
    }

    // Update is called once per frame
    void Update ( )
    {
        if( gmc == null )
        {
            FindObjectOfType<GameController>();
        }
    }

    public void Save ( )
    {
        if( platform == Platform.win )
        {
            WinSaveAll();
        }
        else if( platform == Platform.mac )
        {
            MacSaveAll();
        }

        if( svIco != null )
        {
            svIco.StartSaving();
        }
    }

    public void Load ( )
    {
        if( platform == Platform.win )
        {
            WinLoadData();
        }
        else if( platform == Platform.mac )
        {
            MacLoadData();
        }

        if( svIco != null )
        {
            svIco.StartSaving();
        }
    }

    void WinLoadData ( )
    {
        try
        {
            curPt = ES2.Load<int>( "GameData.sav?tag=pt" );

            // Reached only after a successful read, so the GameController is called once curPt
            // holds the loaded value.
            if( CheckGC() )
            {
                gmc.SetPlaythroughsCount();
            }
        }
        catch( DirectoryNotFoundException e )
        {
            Debug.LogWarning( "Game folder is not found, DataController will create new save file." );
            WinMakeSaveFile();
            return;
        }
        catch( FileNotFoundException e )
        {
            Debug.LogWarning( "GameData.sav file is not found, DataController will create new save file." );
            WinMakeSaveFile();
            return;
        }
        catch( FileLoadException e )
        {
            Debug.LogWarning( "DataController cannot read a GameData.sav file.(FileLoadException)" );
            return;
        }
        catch( OutOfMemoryException e )
        {
            Debug.LogError( "OutOfMemoryException" );
            return;
        }
        catch
        {
            Debug.LogWarning( "DataController cannot read a GameData.sav file.(Unknown exception)" );
            return;
        }


        // Every catch returns, so this line runs only after a successful read.
        Debug.Log( "GameData loaded." );
    }

    void WinMakeSaveFile ( )
    {
        // Set before the write, so curPt is 0 even if the write fails. Only OutOfMemoryException
        // is caught; other exceptions pass out of WinLoadData's catch block to its caller.
        curPt = 0;

        try
        {
            ES2.Save<int>( curPt, "GameData.sav?tag=pt" );
        }
        catch( OutOfMemoryException e )
        {
            Debug.LogError( "OutOfMemoryException" );
            return;
        }

        Debug.Log( "GameData created." );
    }

    void WinSaveAll ( )
    {
        saving = true;

        //1. GameData

        try
        {
            if( CheckGC() )
            {
                // Writes the GameController's count, not curPt, so curPt changes only on load.
                ES2.Save<int>( gmc.playthroughsCount, "GameData.sav?tag=pt" );
            }
        }
        catch( OutOfMemoryException e )
        {
            Debug.LogError( "OutOfMemoryException" );
            return;
        }

        Debug.Log( "GameData saved." );
        saving = false;
    }

    void MacLoadData ( )
    {
    }

    void MacSaveAll ( )
    {
    }

    bool CheckGC ( )
    {
        // Searches the scene only while nothing is cached; once found, the GameController is kept
        // in gmc.
        if( gmc == null )
        {
            if( FindObjectOfType<GameController>() )
            {
                gmc = FindObjectOfType<GameController>();
                return true;
            }

            Debug.LogWarning( "There's no GameController in this scene, DataController cannot save some stats." );
            return false;
        }

        return true;
    }
}
