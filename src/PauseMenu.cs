using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// Shows or hides the pause UI on the Pause button, freezing time while it is open. It can also
/// fade out and quit.
/// </summary>
public class PauseMenu : MonoBehaviour {

    [Header("Main Stats")]//the stats from this texts 'from now until the optional stats' are that u have to set it to make sure the game could run well.
    public EventSystem eSystem;//the event system that used by ui like a button
    public string actKey;//the action key that given by the Input Manager in unity within custom name called 'Pause'
    public Button btn_cont;//the button of the 'continue' that suppose to be show to the player
    public Button btn_quit;//the button of the 'quit' that suppose to be show to the player

    [Header("Optional Stats")]//the stats from this texts 'down' are that u can choose to set it or not.
    public Text[] txts;//put it on a text group list, so that it can be togglable
    public Image[] imgs;//same as texts
    public bool worksWtSpidie;//when using min version of a certain project, the spidie might exist more than once, so i just set up this thing
    public float qt_fadeTimeSec;//the time(sec) when player quit the game

    private float qt_timer; //timer
    private bool _eao; //enable or not
    private bool running;//ui appear or not
    private bool goinToQt;//quiting the game
    private int er_id; //just a error display system

	void Start ()
    {
        // Without an action key, both buttons and an event system, the menu stays disabled for its
        // whole life.
        _eao = true;
        
        if(actKey == string.Empty)
        {
            _eao = false;
        }else if(btn_cont == null)
        {
            _eao = false;
        }else if(btn_quit == null)
        {
            _eao = false;
        }else if(eSystem == null)
        {
            _eao = false;
        }

        if (_eao)
        {
            // running is forced true first so TurnOff's guard passes, which hides the UI and
            // resets timeScale to 1 at start.
            running = true;
            TurnOff();
        }else
        {
            ErrorMessage(0);
        }
	}
	

	void Update ()
    {
	    if(_eao)
        {
            // GetButtonDown still reports presses while timeScale is 0, so the same key can close
            // the menu.
            if(!running && Input.GetButtonDown(actKey))
            {
                TurnOn();
            }else if(running && Input.GetButtonDown(actKey))
            {
                TurnOff();
            }
        }else if(!_eao)
        {
            ErrorMessage(1);
        }

        // Runs even when the menu is disabled, so a quit started by QuitGame still completes.
        if(qt_timer > 0)
        {
            qt_timer = qt_timer - Time.deltaTime;
            if(qt_timer <= 0)
            {
                Application.Quit();
            }
        }

    }

    public void TurnOn()
    {
        // When worksWtSpidie is set, the menu opens only if a Spidie_Mover is in the scene. After
        // a quit has started, it never opens again.
        if (_eao && !running && CheckEventSystem() && CheckSpidie() && !goinToQt)
        {
            if (txts.Length > 0)
            {
                for (int i = 0; i < txts.Length; i++)
                {
                    txts[i].enabled = true;
                }
            }

            if (imgs.Length > 0)
            {
                for (int i = 0; i < imgs.Length; i++)
                {
                    imgs[i].enabled = true;
                }
            }

            btn_cont.enabled = true;
            btn_quit.enabled = true;

            // Gives the continue button focus so keyboard or pad navigation works at once.
            eSystem.SetSelectedGameObject(btn_cont.gameObject);

            running = true;
            Time.timeScale = 0;
        }else if(!_eao)
        {
            ErrorMessage(2);
        }
    }

    public void TurnOff()
    {
        if (_eao && running && !goinToQt)
        {
            if (CheckEventSystem())
            {
                eSystem.SetSelectedGameObject(null);
            }
 

            btn_cont.enabled = false;
            btn_quit.enabled = false;

            if (txts.Length > 0)
            {
                for (int i = 0; i < txts.Length; i++)
                {
                    txts[i].enabled = false;
                }
            }

            if (imgs.Length > 0)
            {
                for (int i = 0; i < imgs.Length; i++)
                {
                    imgs[i].enabled = false;
                }
            }

            running = false;
            Time.timeScale = 1;
        }else if(!_eao)
        {
            ErrorMessage(3);
        }

    }

    public void QuitGame()
    {
        if (FindObjectOfType<GameController>())
        {
            // TurnOff comes before goinToQt is set because it returns early once quitting. It also
            // restores timeScale to 1, which the scaled-time quit countdown needs.
            TurnOff();
            goinToQt = true;
            FindObjectOfType<GameController>().FadeOut(qt_fadeTimeSec);
            qt_timer = qt_fadeTimeSec;
            // A fade time of zero or below quits at once. Application.Quit does nothing in the
            // editor.
            if (qt_timer <= 0)
            {
                Application.Quit();
            }
        }
    }

    private void ErrorMessage(int errorId)
    {
        // Logs only when the error id changes, so the per-frame call in Update does not spam the
        // console.
        if (errorId != er_id)
        {
            Debug.LogWarning("something is missing, check stats (" + name + ").");
            er_id = errorId;
        }
    }

    private bool CheckEventSystem()
    {
        // When no event system was assigned, it adopts the first one found in the scene and keeps
        // it.
        if(eSystem != null)
        {
            return true;
        }else if (FindObjectOfType<EventSystem>())
        {
            eSystem = FindObjectOfType<EventSystem>();
            return true;
        }
        return false;
    }

    private bool CheckSpidie()
    {
        if (!worksWtSpidie)
        {
            return true;
        }else if (FindObjectOfType<Spidie_Mover>())
        {
            return true;
        }
        return false;
    }
}
