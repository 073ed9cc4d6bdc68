/*
 * Static helpers. Array extensions give index checks and random picks. The Utility class covers UI
 * selection through the EventSystem, version text, restarting the Windows build through a batch
 * file, camera projection offsets, world-to-canvas mapping, predictive aiming, component lookup
 * with error logging, and small formatting and random helpers. GetPredictiveAim and Intercept
 * build on InterceptTime, which solves a quadratic for when a shot can meet a target moving at
 * constant velocity.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.IO;

public static class ArrayExtension
{
	/// <summary>
	/// First and Last index directly, so an empty array throws IndexOutOfRangeException.
	/// </summary>
	public static T First <T> (this T[] a)
	{
		return a[0];
	}

	public static T Last <T> (this T[] a)
	{
		return a[a.Length - 1];
	}

	public static int RandomIndex <T> (this T[] a)
	{
		// The integer overload of Random.Range excludes its upper bound, so this returns
		// 0..Length-1. For an empty array it returns 0, so RandomElement on an empty array throws.
		return UnityEngine.Random.Range (0, a.Length);
	}

	public static T RandomElement <T> (this T[] a)
	{
		return a[a.RandomIndex <T> ()];
	}

	public static int ClampedIndex <T> (this T[] a,int value)
	{
		// For a length of 3, -2 becomes 0 and 5 becomes 2.
		return Mathf.Clamp (value, 0, a.Length - 1);
	}

	public static bool IsFirstIndex <T> (this T[] a, int value)
	{
		return value == a.FirstIndex <T> ();
	}

	public static bool IsLastIndex <T> (this T[] a, int value)
	{
		return value == a.LastIndex <T> ();
	}

	public static bool IsValidIndex <T> (this T[] a, int value)
	{
		// Always false for an empty array, since LastIndex is then -1.
		return ((value >= a.FirstIndex <T> ()) && (value <= a.LastIndex <T> ()));
	}

	public static int FirstIndex <T> (this T[] a)
	{
		return 0;
	}

	public static int LastIndex <T> (this T[] a)
	{
		return a.Length - 1;
	}
}
public class Utility
{
	public static string GetDisplayedVersion (Version version)
	{
		return string.Format ("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
	}

	public static void DebugWithStackTrace (string debugLog)
	{
		Debug.Log (debugLog + "\n\n" + StackTraceUtility.ExtractStackTrace ());
	}

	public static void RestartApplication ()
	{
		// Builds a cmd /C command that runs RestartGame.bat from StreamingAssets, passing this
		// executable's path as its argument. Slashes are converted to the platform separator
		// first. The extra outer pair of quotes lets cmd keep both inner quoted paths intact.
		string batFile = "RestartGame.bat";
		string exeFile = System.Diagnostics.Process.GetCurrentProcess ().MainModule.FileName.Replace ('/', Path.DirectorySeparatorChar);
		string autoRestartBatPath = Application.streamingAssetsPath.Replace ('/', Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + batFile;
		string arguments = "/C " + "\"" + "\"" + autoRestartBatPath + "\" " + "\"" + exeFile + "\"" + "\"";

		// Application.Quit does not stop execution at once, so the hidden cmd process below is
		// still started after the quit request.
		Application.Quit ();

		System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo ();
		info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
		info.FileName = "cmd.exe";
		info.Arguments = arguments;

		Debug.Log (info.Arguments);

		System.Diagnostics.Process pro = new System.Diagnostics.Process ();
		pro.StartInfo = info;
		pro.Start ();
	}

	public static float RoundTo2DecimalPlaces (float val)
	{
		// Rounds by formatting with two decimals and parsing back, so 3.14159 becomes "3.14" and
		// then 3.14.
		string str = val.ToString ("F2");
		return float.Parse (str);
	}

	public static void SelectButton (GameObject gameObject)
	{
		SelectButton (gameObject, EventSystem.current);
	}

	public static void SelectButton (GameObject gameObject, EventSystem eventSystem)
	{
		// Clearing the selection first makes the EventSystem treat the object as newly selected
		// even if it was already selected. The button's OnSelect handler is then also called
		// directly.
		eventSystem.SetSelectedGameObject (null);
		eventSystem.SetSelectedGameObject (gameObject);
		if (gameObject != null)
		{
			Button Button = gameObject.GetComponent <Button> ();
			if (Button != null) {
				Button.OnSelect (null);
			}
		}
	}

	public static void SelectSelectable (GameObject gameObject)
	{
		// Skipped while the EventSystem is already in the middle of a selection, because
		// SetSelectedGameObject refuses nested calls.
		if (EventSystem.current.alreadySelecting)
			return;
		SelectSelectable (gameObject, EventSystem.current);
	}

	public static void SelectSelectable (GameObject gameObject, EventSystem eventSystem)
	{
		eventSystem.SetSelectedGameObject (null);
		eventSystem.SetSelectedGameObject (gameObject);
		if (gameObject != null)
		{
			// Same steps as SelectButton, but it works on any Selectable, such as a toggle, slider
			// or input field.
			Selectable selectable = gameObject.GetComponent <Selectable> ();
			if (selectable != null) {
				selectable.OnSelect (null);
			}
		}
	}

	public static bool IsVisibleFrom(Collider col, Camera camera){
		// Tests the collider's world-space bounding box against the camera frustum. A partly
		// visible or occluded object therefore still counts as visible.
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
		return GeometryUtility.TestPlanesAABB(planes, col.bounds);
	}

	/// <summary>
	/// Translates the 3D world into a 2D Canvas.
	/// </summary>
	/// <returns>The to canvas.</returns>
	/// <param name="canvas">Canvas.</param>
	/// <param name="world_position">The world position of your 3D object.</param>
	/// <param name="camera">The Canvas' camera or a gameplay layer camera depending on the render mode.</param>
	public static Vector2 WorldToCanvas (Canvas canvas, Vector3 world_position,Camera camera = null) {
		// Viewport coordinates in 0..1 are scaled by the canvas RectTransform size and shifted by
		// half of it, giving a position relative to the canvas centre. For example, viewport
		// (0.75, 0.5) on a 1920x1080 canvas gives (480, 0).
		if (camera == null) camera = Camera.main;
		Vector3 viewport_point = camera.WorldToViewportPoint (world_position);
		RectTransform rect = canvas.GetComponent <RectTransform> ();
		return new Vector2 (viewport_point.x * rect.sizeDelta.x - (rect.sizeDelta.x * 0.5f), viewport_point.y * rect.sizeDelta.y - (rect.sizeDelta.y * 0.5f));
	}

	public static bool IsWithinRange(float baseValue, float compareValue, float range)
	{
		// Inclusive at both ends: base 5, compare 3 and range 2 return true.
		bool isWithinRange = false;

		if(
			baseValue <= compareValue + range &&
			baseValue >= compareValue - range
		) {
			isWithinRange = true;
		}

		return isWithinRange;
	}

	public static Vector3 GetPredictiveAim(Rigidbody shooter, float shotSpeed, Rigidbody target, float maxSpeed)
	{
		Vector3 shooterPos = shooter.transform.position;
		Vector3 targetPos = target.transform.position;
		// The target's velocity is clamped to maxSpeed. The shooter's own velocity is not used, so
		// the target's speed is treated as relative to a still shooter.
		Vector3 targetSpeed = Vector3.ClampMagnitude(target.velocity, maxSpeed);

		return Intercept(shooterPos, shotSpeed, targetPos, targetSpeed);
	}

	public static Vector3 Intercept(Vector3 shooterPos, float shotSpeed, Vector3 targetPos, Vector3 targetSpeed)
	{
		Vector3 targetRelativePos = targetPos - shooterPos;
		float t = InterceptTime(shotSpeed, targetRelativePos, targetSpeed);
		// The aim point is where the target will be after t seconds at constant velocity; t=0 aims
		// at its current position.
		return targetPos + t * targetSpeed;
	}

	/// <summary>
	/// Calculates the intercept time.
	/// </summary>
	/// <returns>The intercept time.</returns>
	/// <param name="shotSpeed">Shot speed.</param>
	/// <param name="targetRelativePos">The target's world position relative to the shooter.</param>
	/// <param name="targetRelativeSpeed">The target's world velocity relative to the shooter.</param>
	public static float InterceptTime(float shotSpeed, Vector3 targetRelativePos, Vector3 targetRelativeSpeed)
	{

		// Solves |P + V t| = s t for t, which expands to (V·V - s²)t² + 2(V·P)t + P·P = 0. It
		// returns the smallest positive root, or 0 when there is no positive intercept.
		float speedSq = targetRelativeSpeed.sqrMagnitude;
		// if the magnitude of the relative velocity is small,
		//    intercept nearly straight at the target!
		if (speedSq < .001f)
			return 0f;

		float a = speedSq - (shotSpeed*shotSpeed);

		// When the target speed equals the shot speed the equation becomes linear, t = -|P|²/(2
		// V·P), which is positive only if the target moves toward the shooter.
		if (Mathf.Abs(a) < .001f) {

			float t0 = (-targetRelativePos.sqrMagnitude)
				/ (2f * Vector3.Dot(targetRelativeSpeed, targetRelativePos));
			return Mathf.Max(t0, 0);
		}

		float b = 2f * Vector3.Dot(targetRelativeSpeed, targetRelativePos);
		float c = targetRelativePos.sqrMagnitude;
		float determinant = b*b - 4f*a*c;



		// For P=(10,0,0), V=(0,1,0) and s=2: a=-3, b=0, c=100 and the determinant is 1200. The
		// roots are t1=-5.77 and t2=5.77, so 5.77 is returned; the target is then 11.55 away,
		// matching the shot's travel of 2×5.77.
		if (determinant > 0f) {
			// determinant > 0; two intercept paths (most common)
			float dettemp = Mathf.Sqrt(determinant);

			float t1 = (-b + dettemp) / (2f*a);
			float t2 = (-b - dettemp) / (2f*a);
			if (t1 > 0f) {
				if (t2 > 0f) return Mathf.Min(t1, t2);
				else return t1;
			}

			return Mathf.Max(t2, 0);
		}

		else if (determinant < 0f) { // determinant < 0; no intercept path
			return 0f;
		}

		return Mathf.Max( -b / (2f*a), 0f); // determinant = 0; one intercept path, pretty much never happens
	}

	public static T GetComponent <T> (GameObject gameObject)
	{
		// A null object returns default without logging. A missing component is logged as an
		// error, and the lookup result is still returned.
		if (gameObject == null) return default (T);
		T rc = gameObject.GetComponent <T> ();
		if (rc == null) {
			Debug.LogError ("GameObject(" + gameObject.name + ") does not have a " + typeof(T).ToString () + " Component.");
		}
		return rc;
	}

	public static T GetComponentInChildren <T> (GameObject gameObject)
	{
		if (gameObject == null) return default (T);
		T rc = gameObject.GetComponentInChildren <T> ();
		if (rc == null) {
			Debug.LogError ("GameObject(" + gameObject.name + ") children does not have a " + typeof(T).ToString () + " Component.");
		}
		return rc;
	}

	public static bool IsSelected (GameObject gameObject)
	{
		if (EventSystem.current.currentSelectedGameObject == gameObject) return true;
		else return false;
	}

	public static Color AdjustColorOpacity (Color col, float newOpacity)
	{
		col.a = newOpacity;
		return col;
	}

	public static bool RandomBool (float trueChance)
	{
		// trueChance is a percentage from 0 to 100, so 25 gives about a one-in-four chance of
		// true.
		float rand = UnityEngine.Random.Range (0.0f, 100.0f);
		if (rand <= trueChance)
			return true;
		else
			return false;
	}

	public static Color RandomColor ()
	{
		return new Color (UnityEngine.Random.Range (0.0f, 1.0f), UnityEngine.Random.Range (0.0f, 1.0f), UnityEngine.Random.Range (0.0f, 1.0f));
	}

	public static string GetGarageStatString (object val)
	{
		// The 0 format rounds to a whole number, so 12.6 gives "13".
		string str = "{0:0}";
		return string.Format (str, val);
	}

	public static string GetGaragePercentString (object val)
	{
		// The percent format multiplies by 100 and rounds, so 0.256 gives "26%".
		string str = "{0:0%}";
		return string.Format (str, val);
	}

	public static void SetVanishingPoint (Camera cam, Vector2 perspectiveOffset)
	{
		//Obtain the projection matrix
		Matrix4x4 projection = cam.projectionMatrix;

		//Calculate the necessary screen width and height for the frustum
		float screenWidth = 2.0f * cam.nearClipPlane / projection.m00;
		// For a perspective matrix, m00 and m11 equal 2·near/width and 2·near/height, so these
		// lines recover the near-plane window size from the current matrix.
		float screenHeight = 2.0f * cam.nearClipPlane / projection.m11;

		//Calculate the the frustum dimensions and apply the horizontal and vertical offsets
		float left = -screenWidth  / 2.0f - perspectiveOffset.x;
		// The offset moves the whole near-plane window without resizing it; an x offset of 0.1
		// moves both left and right by -0.1, which moves the vanishing point off centre.
		float right = left + screenWidth;
		float bottom = -screenHeight / 2.0f - perspectiveOffset.y;
		float top = bottom + screenHeight;

		cam.projectionMatrix = PerspectiveOffCenter (left, right, bottom, top, cam.nearClipPlane, cam.farClipPlane);
	}

	public static Matrix4x4 PerspectiveOffCenter (float left, float right, float bottom, float top, float near, float far)
	{
		// OpenGL-style off-centre perspective matrix. The terms a and b shift the centre of
		// projection and are zero when the window is symmetric (left = -right, bottom = -top).
		float x = 2.0f * near / (right - left);
		float y = 2.0f * near / (top - bottom);
		float a = (right + left) / (right - left);
		float b = (top + bottom) / (top - bottom);
		float c = -(far + near) / (far - near);
		float d = -(2.0f * far * near) / (far - near);
		float e = -1.0f;
		Matrix4x4 m = new Matrix4x4 ();
		m [0, 0] = x;	m [0, 1] = 0;	m [0, 2] = a;	m [0, 3] = 0;
		m [1, 0] = 0;	m [1, 1] = y;	m [1, 2] = b;	m [1, 3] = 0;
		m [2, 0] = 0;	m [2, 1] = 0;	m [2, 2] = c;	m [2, 3] = d;
		m [3, 0] = 0;	m [3, 1] = 0;	m [3, 2] = e;	m [3, 3] = 0;
		return m;
	}
}
