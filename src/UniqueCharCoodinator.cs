/*
 * Splits every scene TextMesh at each occurrence of a UniqueChar code, turning the code into an
 * inline image and moving the text after it into a new TextMesh. TurnOn works from the end of each
 * caption backwards: it finds the code whose last occurrence lies furthest right, and UniqueGen
 * cuts the caption there. The ref parameters carry the image made by the previous cut, so each new
 * image becomes the parent of the pieces to its right.
 */
using UnityEngine;

public class UniqueCharCoodinator : MonoBehaviour
{
	[Header("Main Settings")]
	public UniqueChar[] chars;
	
	[Header("Optional Settings")]
	public bool autoRun;
	public bool runAfterTCoordinator;

	[Header("Optional Settings")]
	public bool debug_run;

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
		if (chars != null && chars.Length > 0) {
			// The list is taken once, so TextMesh objects created by UniqueGen are not themselves
			// scanned.
			TextMesh[] tarChars = FindObjectsOfType<TextMesh> ();
			if (tarChars.Length > 0) {
				Transform latest;
				float latestSpacing;
				foreach (TextMesh curChar in tarChars) {
					latest = null;
					latestSpacing = 0;
					// Each UniqueGen call removes the chosen code and everything after it from the
					// caption, so this loop ends once no code remains.
					while (true) {
						UniqueChar[] sCs = null;
						int cur;

						for (cur = 0; cur < chars.Length; cur++) {
							if (curChar.text.Contains (chars [cur].code)) {
								if (sCs != null && sCs.Length > 0) {
									UniqueChar[] newChars = new UniqueChar[sCs.Length + 1];
									sCs.CopyTo (newChars, 0);
									newChars [newChars.Length - 1] = chars [cur];
									sCs = newChars;
								} else {
									sCs = new UniqueChar[1] { chars [cur] };
								}
							}
						}

						if (sCs != null && sCs.Length > 0) {
							if (sCs.Length > 1) {
								int[] oris = new int[sCs.Length];
								for (cur = 0; cur < oris.Length; cur++) {
									oris [cur] = curChar.text.LastIndexOf (sCs [cur].code);
								}

								// Picks the code occurring furthest right; on a tie the earlier
								// entry in chars wins because the test is strict. Example: in
								// "A[x]B[y]C", [y] is cut first, then [x].
								int last = 0;
								int lastPos = oris [0];
								for (cur = 1; cur < oris.Length; cur++) {
									if (lastPos < oris [cur]) {
										lastPos = oris [cur];
										last = cur;
									}
								}

								UniqueGen (curChar, sCs [last], ref latest, ref latestSpacing);
							} else {
								UniqueGen (curChar, sCs [0], ref latest, ref latestSpacing);
							}
						} else {
							break;
						}
					}
				}
			}
		}
	}

	void UniqueGen (TextMesh text, UniqueChar unique, ref Transform latest, ref float latestSpacing)
	{
		GameObject newUnique = new GameObject ("separated text");

		newUnique.transform.position = text.transform.position;
		newUnique.transform.rotation = text.transform.rotation;
		newUnique.transform.localScale = text.transform.localScale;

		MeshRenderer newMeshRenderer = newUnique.AddComponent<MeshRenderer> ();
		MeshRenderer originalRenderer = text.GetComponent<MeshRenderer> ();
		newMeshRenderer.material = originalRenderer.material;
		newMeshRenderer.useLightProbes = originalRenderer.useLightProbes;
		newMeshRenderer.reflectionProbeUsage = originalRenderer.reflectionProbeUsage;
		newMeshRenderer.sortingLayerName = originalRenderer.sortingLayerName;
		newMeshRenderer.sortingOrder = originalRenderer.sortingOrder;

		TextMesh newText = newUnique.AddComponent<TextMesh> ();
		newText.offsetZ = text.offsetZ;
		newText.characterSize = text.characterSize;
		newText.lineSpacing = text.lineSpacing;
		newText.anchor = text.anchor;
		newText.alignment = text.alignment;
		newText.tabSize = text.tabSize;
		newText.fontSize = text.fontSize;
		newText.fontStyle = text.fontStyle;
		newText.richText = text.richText;
		newText.font = text.font;
		newText.color = text.color;

		string ori = text.text;
		// The original keeps the text before the last occurrence of the code and the new object
		// gets the text after it: for "A[x]B" with code "[x]", "A" stays and "B" moves.
		text.text = text.text.Remove (ori.LastIndexOf (unique.code));
		newText.text = ori.Substring ((ori.LastIndexOf (unique.code) + unique.code.Length));

		if (unique.image != null) {
			GameObject inImage = (GameObject)Instantiate (unique.image, text.transform.position, text.transform.rotation);
			inImage.transform.parent = text.transform;

			Bounds bo = originalRenderer.bounds;
			// The image sits spacing to the right of the original's bounds, vertically centred,
			// and its scale grows with size, fontSize and characterSize.
			inImage.transform.position = new Vector3 (bo.max.x + unique.spacing, bo.center.y, bo.center.z);
			inImage.transform.localScale *= unique.size * text.fontSize * text.characterSize;

			if (inImage.GetComponent<SpriteRenderer> ()) {
				SpriteRenderer sp = inImage.GetComponent<SpriteRenderer> ();

				sp.sortingLayerName = originalRenderer.sortingLayerName;
				sp.sortingOrder = originalRenderer.sortingOrder;
				if (unique.useOriginalColor) {
					sp.color = text.color;
				} else {
					sp.color = unique.color;
				}
			}

			if (inImage.GetComponentInChildren<SpriteRenderer> ()) {
				foreach (SpriteRenderer sp in inImage.GetComponentsInChildren<SpriteRenderer>()) {
					if (unique.useOriginalColor) {
						sp.color = text.color;
					} else {
						sp.color = unique.color;
					}
				}
			}

			newText.transform.position = new Vector3 (inImage.transform.position.x + unique.spacing, newText.transform.position.y, newText.transform.position.z);

			newText.transform.parent = inImage.transform;
			// The image from the previous cut, which heads the text further right, is moved past
			// the new text's bounds and reparented under this image.
			if (latest != null) {
				Bounds oBo = newMeshRenderer.bounds;
				latest.transform.position = new Vector3 (oBo.max.x + latestSpacing, oBo.center.y, oBo.center.z);
				latest.parent = inImage.transform;
			}

			latest = inImage.transform;
			latestSpacing = unique.spacing;
		}
	}
}
