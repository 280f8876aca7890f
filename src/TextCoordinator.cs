/*
 * Replaces the text of scene TextMesh captions with translations read from a text file. Each file
 * line that holds splitChar gives a head, a translation and an optional size factor. TurnOn runs
 * ResetText and then, if a UniqueCharCoodinator in the scene asks for it, starts that splitter so
 * it works on the translated text. ResetText parses the file into the three parallel str_ arrays
 * and flattens line breaks in every caption. It then swaps each caption that exactly equals a head
 * and contains none of the invariables.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Linq;
using System.Globalization;

public class TextCoordinator : MonoBehaviour
{
	[Header("Main Settings")]
	public string folderName;
	public string textFileName;
	public string fontFileName;
	/// <summary>
	/// Separates the head, the translation and the optional scale within one line of the file.
	/// </summary>
	public char splitChar;
	
	[Header("Unique Words")]
	public string linebreak;
	
	[Header("Optional Stats")]
	public bool autoRun;

	/// <summary>
	/// A caption containing any of these strings is left untranslated, even if it equals a head.
	/// </summary>
	public string[] invariables;
	
	[Header("Strings")]
	public string[] str_Head;
	public string[] str_trns;
	public float[] str_offs;

	[Header("Debug")]
	public bool debug_getTxt;
	public bool debug_showDataPath;
	public bool debug_showTarInfo;

	// Use this for initialization
	void Start ()
	{
		if (autoRun) {
			TurnOn ();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void TurnOn ()
	{
		ResetText ();
		if (FindObjectOfType<UniqueCharCoodinator> ()) {
			UniqueCharCoodinator uni = FindObjectOfType<UniqueCharCoodinator> ();
			if (uni.runAfterTCoordinator) {
				uni.TurnOn ();
			}
		}
	}

	void ResetText ()
	{
		Font newFont = null;
		try {
			// A material with the same name is loaded later, when a caption is swapped; a null
			// font leaves both font and material unchanged.
			newFont = Resources.Load<Font> (fontFileName);
		} catch (FileLoadException) {
			Debug.LogWarning ("There's no Resources folder. (" + name + ")");
		} catch (FileNotFoundException) {
			Debug.LogWarning ("There's no " + fontFileName + " file. (" + name + ")");
		} catch {
			Debug.LogWarning ("Something is happened, I can't read a target file. (" + name + ")");
		}

		// Every failure while reading or applying is caught and logged as a warning, so captions
		// already changed before the failure stay changed.
		try {
			FileInfo txtPath = new FileInfo (Application.dataPath + "/" + folderName + "/" + textFileName);
			string cur_inf;

			using (StreamReader reader = new StreamReader (txtPath.OpenRead (), Encoding.UTF8)) {
				cur_inf = reader.ReadToEnd ();
			}

			// Splitting on '\n' alone leaves a trailing '\r' on Windows line ends; the Trim calls
			// below remove it from heads, translations and scales.
			string[] texts = cur_inf.Split ('\n');

			int cur = 0, cur2 = 0;
			// Two passes, count then copy, keep only the lines that contain splitChar; all other
			// lines, including blank ones, are dropped.
			for (; cur < texts.Length; cur++) {
				if (texts [cur].Contains ("" + splitChar)) {
					cur2++;
				}
			}

			string[] texts2 = new string[cur2];
			cur = 0;
			cur2 = 0;
			for (; cur < texts.Length; cur++) {
				if (texts [cur].Contains ("" + splitChar)) {
					texts2 [cur2] = texts [cur];
					cur2++;
				}
			}
			texts = new string[texts2.Length];
			texts2.CopyTo (texts, 0);

			str_Head = new string[texts.Length];
			str_trns = new string[texts.Length];
			str_offs = new float[texts.Length];
			string str_offt = string.Empty;

			char[] chaSplitChar = { splitChar };
			char[] chaTAB = { ' ', '\t' };
			for (cur = 0; cur < texts.Length; cur++) {
				str_Head [cur] = texts [cur].Substring (0, texts [cur].IndexOfAny (chaSplitChar));
				str_Head [cur] = str_Head [cur].Trim ();

				// With one splitChar the rest of the line is the translation at scale 1. With
				// more, the text between the first and last splitChar is the translation:
				// "a|b|c|2" gives head "a", translation "b|c" and scale 2.
				if (texts [cur].IndexOfAny (chaSplitChar) == texts [cur].LastIndexOfAny (chaSplitChar)) {
					str_trns [cur] = texts [cur].Substring (texts [cur].IndexOfAny (chaSplitChar) + 1);
					str_trns [cur] = str_trns [cur].Trim ();

					str_offs [cur] = 1;
				} else {
					str_trns [cur] = texts [cur].Substring (texts [cur].IndexOfAny (chaSplitChar) + 1, texts [cur].LastIndexOfAny (chaSplitChar) - texts [cur].IndexOfAny (chaSplitChar) - 1);
					str_trns [cur] = str_trns [cur].Trim ();

					str_offt = texts [cur].Substring (texts [cur].LastIndexOfAny (chaSplitChar) + 1);
					str_offt = str_offt.Trim ();
					// An unparsable or zero scale falls back to 1, so a caption is never shrunk to
					// nothing. Example: "Hi|Hola|1.5" gives characterSize x1.5, with a dot in any
					// culture.
					if (!float.TryParse (str_offt, NumberStyles.Float, CultureInfo.InvariantCulture, out str_offs [cur])) {
						str_offs [cur] = 1;
					}
					if (str_offs [cur] == 0) {
						str_offs [cur] = 1;
					}
				}
			}

			TextMesh[] tmTars = FindObjectsOfType<TextMesh> ();

			for (cur = 0; cur < tmTars.Length; cur++) {
				// Scene captions have their line breaks flattened to spaces so they can match
				// single-line heads; a "\r\n" pair becomes one space.
				if (tmTars [cur].text.Contains ("\r")) {
					tmTars [cur].text = tmTars [cur].text.Replace ("\r\n", " ").Replace ("\r", " ").Replace ("\n", " ");
				} else if (tmTars [cur].text.Contains ("\n")) {
					tmTars [cur].text = tmTars [cur].text.Replace ("\n", " ");
				}
			}

			for (cur = 0; cur < str_trns.Length; cur++) {
				// The linebreak token in a translation becomes a real newline, e.g. "A<br>B" with
				// linebreak "<br>" shows two lines; an empty linebreak leaves translations as they
				// are.
				if (linebreak != "" && str_trns [cur].Contains (linebreak)) {
					str_trns [cur] = str_trns [cur].Replace (linebreak, "\n");
				}
			}

			bool acceptable;


			foreach(TextMesh textTar in tmTars) {
				acceptable = true;

				if (acceptable) {
					if (invariables != null && invariables.Length > 0) {
						for (cur = 0; cur < invariables.Length; cur++) {
							if (textTar.text.Contains (invariables [cur])) {
								acceptable = false;
								break;
							}
						}
					}
				}

				if (acceptable) {
					// The loop does not stop at a match, so the new text is still compared with
					// later heads. With duplicate heads the first match wins, unless its
					// translation equals a later head.
					for (cur = 0; cur < str_Head.Length; cur++) {
						if (textTar.text == str_Head [cur]) {
							textTar.text = str_trns [cur];
							if (newFont != null) {
								textTar.font = newFont;
								textTar.GetComponent<MeshRenderer> ().material = Resources.Load<Material> (fontFileName);
							}

							if (str_offs [cur] != 1) {
								textTar.characterSize *= str_offs [cur];
							}
						}
						if (debug_showTarInfo) {
							Debug.Log (textTar.text);
						}
					}
				}
			}
		} catch (FileLoadException) {
			Debug.LogWarning ("There's no " + folderName + " folder. (" + name + ")");
		} catch (FileNotFoundException) {
			Debug.LogWarning ("There's no " + textFileName + " file. (" + name + ")");
		} catch (System.Exception ex) {
			Debug.LogWarning (ex.Message);
		}
	}
}
