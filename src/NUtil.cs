/*
 * Static helpers shared across the game: layer setting and name lookup in transform hierarchies,
 * camera selection with fixed name and UICamera exclusions, and world, viewport and screen
 * conversions. It also holds float and vector tolerance tests, rotation stepping with a
 * snap-to-target rule, time and number formatting, MD5 hex hashing, and a power comparison index
 * with its colour. The methods are independent of each other. The position conversions pick a
 * camera through GetCurrentCamera or NGUITools.FindCameraForLayer and return Vector3.zero when
 * none is found. The localized time formatters route their format strings through Localize.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class NUtil
{
    private void Start()
    {
    }

    //////////////////// Calulate Util function ///////////////////////

    public static void SetLayer(GameObject obj, int layer, string exceptName = "")
    {
        // GetComponentsInChildren includes obj itself and skips inactive descendants, so those
        // keep their old layer. The exceptName test skips only the matching object; its own
        // children are still changed unless their names also match.
        obj.layer = layer;

        var iterator = obj.GetComponentsInChildren<Transform>();
        foreach (var child in iterator)
        {
            if (child.name != null && child.name == exceptName)
                continue;

            child.gameObject.layer = layer;
        }
    }

    public static int Clamp(int val, int minVal, int maxVal)
    {
        if (val < minVal) val = minVal;
        if (val > maxVal) val = maxVal;

        return val;
    }

    /// <summary>
    /// Brings each component into [-180, 180] by repeated 360-degree steps; for example x = 370
    /// becomes 10 and y = -200 becomes 160.
    /// </summary>
    public static Vector3 ClampHalfAngle(Vector3 inAngle)
    {
        while (inAngle.x > 180.0f)
            inAngle.x -= 360.0f;

        while (inAngle.x < -180.0f)
            inAngle.x += 360.0f;

        while (inAngle.y > 180.0f)
            inAngle.y -= 360.0f;

        while (inAngle.y < -180.0f)
            inAngle.y += 360.0f;

        while (inAngle.z > 180.0f)
            inAngle.z -= 360.0f;

        while (inAngle.z < -180.0f)
            inAngle.z += 360.0f;

        return inAngle;
    }

    /// <summary>
    /// Applies at most one 360-degree shift and then clamps to [min, max]; with the defaults, 400
    /// becomes 40 and -30 clamps to 0.
    /// </summary>
    public static float ClampAngle(float angle, float min = 0.0f, float max = 360.0f)
    {
        if (angle < -360f)
            angle += 360f;

        if (angle > 360f)
            angle -= 360f;

        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Splits the path on '/' or '\' and searches each segment with FindGameObjectInChild from the
    /// last match, so a segment may match any active descendant, not just a direct child. For "A/B"
    /// the result is the first active "B" under the first active "A"; any unmatched segment returns
    /// null.
    /// </summary>
    public static GameObject FindGameLocalPath(GameObject obj, string childName)
    {
        if (obj == null || childName == null)
            return null;

        GameObject retVal = obj;

        string[] strPath = childName.Split('/', '\\');

        for (int i = 0; i < strPath.Length; ++i)
        {
            retVal = FindGameObjectInChild(retVal, strPath[i]);
            if (retVal == null)
                return null;
        }

        return retVal;
    }

    /// <summary>
    /// Returns the first active object, in GetComponentsInChildren order, whose name matches. That
    /// order begins with obj itself, so obj is returned when its own name matches.
    /// </summary>
    public static GameObject FindGameObjectInChild(GameObject obj, string childName)
    {
        if (obj == null || childName == null)
            return null;

        var iterator = obj.GetComponentsInChildren<Transform>();

        foreach (var child in iterator)
        {
            if (child.gameObject.activeSelf == false)
                continue;

            if (child.name == childName) return child.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Searches LOD levels in order and, within each, only renderers currently visible to some
    /// camera, starting the name search at each renderer's parent. A renderer without a parent gets
    /// null from the Transform overload, and the scan moves on.
    /// </summary>
    public static Transform FindTransformInChild(LODGroup lodGroup, string childName)
    {
        if (lodGroup == null || childName == null)
            return null;

        var lods = lodGroup.GetLODs();
        if (lods == null)
            return null;

        foreach (var lod in lods)
        {
            foreach (var render in lod.renderers)
            {
                if (render == null)
                    continue;

                if (render.isVisible)
                {
                    var find = FindTransformInChild(render.transform.parent, childName);
                    if (find != null)
                        return find;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same search as FindGameObjectInChild, returning the Transform instead of its GameObject.
    /// </summary>
    public static Transform FindTransformInChild(Transform obj, string childName)
    {
        if (obj == null || childName == null)
            return null;

        var iterator = obj.GetComponentsInChildren<Transform>();

        foreach (var child in iterator)
        {
            if (child.gameObject.activeSelf == false)
                continue;

            if (child.name == childName) return child;
        }

        return null;
    }

    // Retrun Main Camera
    public static Camera GetCurrentCamera()
    {
        // Scans the registered NMainCamera list first, skipping the named helper cameras, anything
        // with a UICamera, and disabled or inactive entries. retVal is overwritten on each pass,
        // so the last qualifying entry wins, not the first.
        if (NMainCamera.sm_GlobalMainCameraList != null)
        {
            NMainCamera retVal = null;
            foreach (var item in NMainCamera.sm_GlobalMainCameraList)
            {
                if (item.name == "SceneCamera"
                  || item.name == "Preview Camera"
                  || item.name == "PreRenderCamera"
                  || item.name == "Water4Example (Advanced)ReflectionMain Camera")
                    continue;

                if (item.GetComponent<UICamera>())
                    continue;

                if (!item.enabled || !item.gameObject.activeSelf)
                    continue;

                retVal = item;
            }

            if (retVal)
                return retVal.m_Camera;
        }

        {
            // Reached when the list is null or held no qualifying camera. The same filters run
            // over Camera.GetAllCameras, which returns only enabled cameras; again the last match
            // wins, with null when none passes.
            Camera retVal = null;
            Camera[] cameras = new Camera[Camera.allCamerasCount];
            int retCount = Camera.GetAllCameras(cameras);
            for (int i = 0; i < retCount; ++i)
            {
                Camera cam = cameras[i];
                if (cam == null)
                    continue;

                if (cam.name == "SceneCamera"
                  || cam.name == "Preview Camera"
                  || cam.name == "PreRenderCamera"
                  || cam.name == "Water4Example (Advanced)ReflectionMain Camera")
                    continue;

                if (cam.GetComponent<UICamera>())
                    continue;

                if (!cam.enabled || !cam.gameObject.activeSelf)
                    continue;

                retVal = cam;
            }

            return retVal;
        }
    }

    public static int GetStrngParamCount(string str)
    {
        if (string.IsNullOrEmpty(str))
            return 0;

        // Counts '{' and '}' separately through Split, where n braces give n + 1 parts, and
        // returns the smaller count. For example, "{0} of {1}" yields 2 and 2, so 2. Braces are
        // not matched as pairs, so a lone "{" returns 0.
        string[] leftBracket = str.Split('{');
        string[] rightBracket = str.Split('}');
        int left = 0;
        int right = 0;
        if (leftBracket != null) left = leftBracket.Length - 1;
        if (rightBracket != null) right = rightBracket.Length - 1;

        return Mathf.Max(0, Mathf.Min(left, right));
    }

    //@brief: Get Screen Position from World Position
    public static Vector3 GetScreenPos(int objLayer, int guiLayer, Vector3 wPos)
    {
        Camera objCamera = NGUITools.FindCameraForLayer(objLayer);
        if (objCamera == null)
            return Vector3.zero;

        Camera uiCam = NGUITools.FindCameraForLayer(guiLayer);
        if (uiCam == null)
            return Vector3.zero;

        // Moves the point through viewport space from the object-layer camera to the UI-layer
        // camera, then sets z to 0.
        Vector3 pos = objCamera.WorldToViewportPoint(wPos);
        Vector3 retVal = uiCam.ViewportToWorldPoint(pos);
        retVal.z = 0.0f;

        return retVal;
    }

    public static NMainCamera GetMainCameraSystem()
    {
        // Returns the first registered entry tagged MainCamera, or null; unlike GetMainCamera it
        // has no fallback to scene cameras.
        if (NMainCamera.sm_GlobalMainCameraList != null)
        {
            foreach (var item in NMainCamera.sm_GlobalMainCameraList)
            {
                if (item.tag == "MainCamera")
                {
                    return item;
                }
            }
        }
        return null;
    }

    public static Camera GetMainCamera()
    {
        if (NMainCamera.sm_GlobalMainCameraList != null)
        {
            foreach (var item in NMainCamera.sm_GlobalMainCameraList)
            {
                if (item.tag == "MainCamera")
                {
                    return item.m_Camera;
                }
            }
        }

        // Fallback when no registered entry carries the MainCamera tag: returns the first enabled
        // camera with that tag, or null.
        Camera[] cameras = new Camera[Camera.allCamerasCount];
        int retCount = Camera.GetAllCameras(cameras);

        for (int i = 0; i < retCount; ++i)
        {
            Camera cam = cameras[i];
            if (cam.tag == "MainCamera")
            {
                return cam;
            }
        }

        return null;
    }

    public static Camera GetUICamera()
    {
        // 주의!!!
        // 카메라 시스템이 바꾸면서 배열로 찾는걸로 변경되는데 
        // 의도된 UI카메라를 못찾을 수 있다.
        var uiCamList = GameObject.FindSceneObjectsOfType(typeof(Camera)) as Camera[];
        foreach (var item in uiCamList)
        {
            if (item.name == "UI Camera")
            {
                return item;
            }
        }
        return null;
    }

    public static void StrTrim(string str, char cha = ' ')
    {
        if (str == null) return;
        str.Replace(cha, '\x00');
    }

    public static void DestroyChildren(Transform t)
    {
        bool playing = Application.isPlaying;

        while (t.childCount != 0)
        {
            var child = t.GetChild(0);
            if (playing)
            {
                // Destroy is deferred to the end of the frame, so the child is detached first to
                // lower childCount. Without that step, GetChild(0) would return the same child
                // forever and the loop would not end. In edit mode DestroyImmediate removes the
                // child at once.
                child.parent = null;
                GameObject.Destroy(child.gameObject);
            }
            else GameObject.DestroyImmediate(child.gameObject);
        }
    }

    public static void DestroyImmediate(UnityEngine.Object obj)
    {
        if (obj != null)
        {
            // In the editor, play mode included, the object is removed at once; in a player build
            // the removal waits until the end of the frame.
            if (Application.isEditor) GameObject.DestroyImmediate(obj);
            else GameObject.Destroy(obj);
        }
    }

    public static bool EqualFloat(float f1, float f2, float epsilon = 0.001f)
    {
        // The tolerance is inclusive: a difference exactly equal to epsilon still counts as equal.
        if (Mathf.Abs(f1 - f2) <= epsilon)
            return true;
        return false;
    }

    public static bool EqualVec(Vector3 vec1, Vector3 vec2, float epsilon = 0.001f)
    {
        Vector3 vecResult = vec1 - vec2;
        // Each axis is tested alone, so the allowed difference is a box rather than a sphere. A
        // difference of 0.0009 on all three axes passes, although its length is about 0.00156.
        if (Mathf.Abs(vecResult.x) <= epsilon &&
           Mathf.Abs(vecResult.y) <= epsilon &&
           Mathf.Abs(vecResult.z) <= epsilon)
        {
            return true;
        }
        return false;
    }

    public static bool EqualVec(Vector2 vec1, Vector2 vec2, float epsilon = 0.001f)
    {
        Vector2 vecResult = vec1 - vec2;
        if (Mathf.Abs(vecResult.x) <= epsilon &&
           Mathf.Abs(vecResult.y) <= epsilon)
        {
            return true;
        }
        return false;
    }

    public static bool IsVecZero(Vector3 vec, float epsilon = 0.001f)
    {
        // Per-axis test against epsilon, the same box rule as EqualVec.
        if (Mathf.Abs(vec.x) <= epsilon &&
            Mathf.Abs(vec.y) <= epsilon &&
            Mathf.Abs(vec.z) <= epsilon)
        {
            return true;
        }
        return false;
    }

    public static bool IsVecZero(Vector2 vec, float epsilon = 0.001f)
    {
        if (Mathf.Abs(vec.x) <= epsilon &&
            Mathf.Abs(vec.y) <= epsilon)
        {
            return true;
        }
        return false;
    }

    public static IEnumerator WaitForRealSecondsCo(float time)
    {
        // Counts unscaled real time, so the wait keeps running when Time.timeScale is 0. After the
        // wait it yields one more frame, so even time = 0 takes a frame.
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }

        yield return null;
    }

    //보간 함수
    // n1~n2사이 값을 ratio로 보간 (Acceleration 주어짐)
    float EaseOut(float _from, float _dest, ref float _value, float _duration, float dt, float baseAcc = 1.5f)
    {
        float retVal = _from + (_dest - _from) * _value;
        float factor = 2f - 2 * (float)_value + (_value * 2f - 1f) * (2f - baseAcc);
        _value = _value + dt * (Mathf.Abs(_dest - _from) / _duration) * factor;   // factor는 Accerleration 여기 vs ve_NCNumber
        return retVal;
    }
    float EaseIn(float _from, float _dest, ref float _value, float _duration, float dt, float baseAcc = 1.5f)
    {
        float retVal = _from + (_dest - _from) * _value;
        float factor = _value * 2f + (1f - _value * 2f) * (2f - baseAcc);
        _value = _value + dt * (Mathf.Abs(_dest - _from) / _duration) * factor; // factor는  Accerleration 여기 vs ve_NCNumber
        return retVal;
    }

    public static void Swap<T>(List<T> list, int index1, int index2)
    {
        // Indices outside the list throw from the List indexer.
        T temp = list[index1];
        list[index1] = list[index2];
        list[index2] = temp;
    }

    //0~1 
    public static bool TestChance(float chance)
    {
        // The integer Range excludes 32767, so checkChance runs from 0 to 32766/32767. For chance
        // 0.25, the draws 0 to 8191 pass, which is 8192 of 32767 outcomes. A chance of 0 or below
        // always fails, and 1 or above always passes.
        float checkChance = UnityEngine.Random.Range(0, 32767) / (float)32767;
        if (chance > 0.0f && checkChance <= chance)
            return true;
        return false;
    }

    public static Vector3 WorldToScreen(Vector3 wPos, int wLayer, int guiLayer)
    {
        // Convert the position from one camera to another
        Camera wCam = NGUITools.FindCameraForLayer(wLayer);
        if (wCam == null)
            return Vector3.zero;

        Camera guiCam = NGUITools.FindCameraForLayer(guiLayer);
        if (guiCam == null)
            return Vector3.zero;

        // Same conversion as GetScreenPos, but the z produced by the UI camera is kept.
        return guiCam.ViewportToWorldPoint(wCam.WorldToViewportPoint(wPos));
    }

    public static Vector3 WorldToScreen(Vector3 wPos)
    {
        // Gives pixel coordinates from GetCurrentCamera, or Vector3.zero when no camera qualifies.
        Camera wCam = GetCurrentCamera();
        if (wCam != null)
            return wCam.WorldToScreenPoint(wPos);

        return Vector3.zero;
    }

    //1000 -> 1,000
    public static string GetMoneyString(string num)
    {
        // Throws when num is not a whole number in long range. Grouping follows the current
        // culture; under a comma-grouping culture "1234567" gives "1,234,567".
        string retStr = string.Format("{0:#,0}", long.Parse(num));
        return string.Format("{0}", retStr);
    }

    //1,000 -> 1000
    public static ulong GetMoneyNumber(string str)
    {
        // Only commas are removed; a minus sign or any other character makes ulong.Parse throw.
        string num = str.Replace(",", "");
        return ulong.Parse(num);
    }

    public static Vector3 GetScreenToWorld(Vector3 screenPos)
    {
        Camera wCam = GetCurrentCamera();
        if (wCam != null)
            return wCam.ScreenToWorldPoint(screenPos);

        return Vector3.zero;
    }

    public static Vector3 GetWorldToScreen(Vector3 screenPos)
    {
        Camera wCam = GetCurrentCamera();
        if (wCam != null)
            return wCam.WorldToScreenPoint(screenPos);

        return Vector3.zero;
    }

    public static bool RotateFaceUp(Transform tm, Quaternion tarRot, float degreeDelta)
    {
        // Multiplying on the right turns the transform around its own up axis by degreeDelta per
        // call. The absolute quaternion dot treats q and -q as the same rotation. |dot| >= 0.98
        // means within about 23 degrees (2 x acos 0.98), at which point the rotation snaps to
        // tarRot and true is returned.
        tm.rotation = tm.rotation * Quaternion.AngleAxis(degreeDelta, Vector3.up);
        if (Mathf.Abs(Quaternion.Dot(tm.rotation, tarRot)) >= 0.98f)
        {
            tm.rotation = tarRot;
            return true;
        }

        return false;
    }

    //degreeDelta를 각속도라고 생각하면... 될??
    public static bool RotateTowards(Transform tm, Quaternion tarRot, float degreeDelta)
    {
        // quat a, quat b , f , return -> (a * (1 - f) + b * f) / |a * (1 - f) + b * f|;
        tm.rotation = Quaternion.RotateTowards(tm.rotation, tarRot, degreeDelta);
        // Same snap rule as RotateFaceUp: each call moves at most degreeDelta degrees, and once
        // within about 23 degrees the rotation jumps to tarRot and true is returned.
        if (Mathf.Abs(Quaternion.Dot(tm.rotation, tarRot)) >= 0.98f)
        {
            tm.rotation = tarRot;
            return true;
        }

        return false;
    }

    public static bool IsLookFace(Vector3 v1, Vector3 v2, float test = 0.99f)
    {
        // A raw dot product, so it reads as an angle only for unit vectors; the default 0.99
        // accepts directions within about 8.1 degrees.
        float dotVal = Vector3.Dot(v1, v2);
        if (dotVal >= test)
            return true;

        return false;
    }

    //양수일때 , 음수일때로 나누어 회전수를 반환한다 
    public static float GetClosekWiseFace(Quaternion r1, Quaternion r2)
    {
        //내방향에서 원하는 목표방향으로의 회전값을 구한다
        Quaternion rv = r2 * Quaternion.Inverse(r1);

        //x값이 양수값이면 반환
        if ((rv * Vector3.forward).x > 0)
        {
            return 1f;
        }

        // Zero x also gives -1, as when r1 equals r2 and forward stays unchanged.
        return -1f;
    }

    public static string ReplaceExt(string path, string fromExt, string toExt)
    {
        // Cuts at the first occurrence of fromExt and drops everything after it. ("icon.png",
        // ".png", ".jpg") gives "icon.jpg", and "a.png.meta" gives "a.jpg". A match at index 0, or
        // no match, leaves path unchanged.
        int point = path.IndexOf(fromExt);
        if (point > 0)
        {
            path = path.Remove(point, path.Length - point);
            path += toExt;
        }
        return path;
    }

    public static string Localize(string Term)
    {
        string ret = string.Empty;
        ret = I2.Loc.LocalizationManager.GetTermTranslation(Term);
        // A missing or empty translation falls back to the term key itself, so a non-empty term
        // never comes back empty.
        if (string.IsNullOrEmpty(ret))
            return Term;
        return ret;
    }

    public static int RandSample(int st, int ed)
    {
        List<int> randSample = new List<int>();
        // Each value from st to ed inclusive is added five times, so every value keeps the same
        // weight. For st = 1 and ed = 3 the list holds 15 entries, and each value has a 5 in 15
        // chance. When ed is below st the list is empty and the indexing throws.
        for (int i = st; i < ed + 1; i++)
        {
            randSample.Add(i);
            randSample.Add(i);
            randSample.Add(i);
            randSample.Add(i);
            randSample.Add(i);
        }

        return randSample[UnityEngine.Random.Range(0, randSample.Count)];
    }

    public static bool CheckCircleIntersect(Vector3 c1pos, float c1rad, Vector3 c2pos, float c2rad)
    {
        // Uses full 3D distance, so these behave as spheres; touching at exactly c1rad + c2rad
        // counts as intersecting.
        float distance = Vector3.Distance(c1pos, c2pos);

        return distance <= c1rad + c2rad;
    }

    public static Component CopyComponent(Component original, GameObject destination)
    {
        if (original == null || destination == null)
            return null;

        System.Type type = original.GetType();
        // An existing component of the same type on destination is reused; otherwise one is added.
        // Type.GetFields() returns public fields only, so private fields and properties are not
        // copied. Reference-typed fields end up pointing at the same objects as the original's.
        Component copy = destination.GetComponent(type);

        if (copy == null)
            copy = destination.AddComponent(type);

        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (System.Reflection.FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original));
        }

        return copy;
    }

    public static string GetTimeSimpleString(System.TimeSpan timeSpan)
    {
        string retStr = string.Empty;

        // Negative spans give an empty string. Only the largest non-zero unit decides the layout:
        // 1 day 2 h 30 m gives "1D:2H:30M" with seconds dropped, and 75 seconds gives "01:15".
        if (timeSpan.TotalSeconds < 0.0)
            return retStr;

        if (timeSpan.Days > 0)
        {
            retStr = string.Format("{0}D:{1}H:{2}M", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
        }
        else if (timeSpan.Hours > 0)
        {
            retStr = string.Format("{0}H:{1}M", timeSpan.Hours, timeSpan.Minutes);
        }
        else if (timeSpan.Minutes > 0)
        {
            retStr = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
        }
        else
        {
            retStr = string.Format("00:{0:D2}", timeSpan.Seconds);
        }

        return retStr;
    }

    public static string GetRemainTimeString(System.TimeSpan timeSpan)
    {
        string retStr = string.Empty;

        // The localized format receives two values, or one in the seconds case. A negative span
        // has no positive component, so it falls through to the seconds branch.
        if (timeSpan.Days > 0)
        {
            retStr = string.Format(Localize("Fomat_PeriodTime_D_H"), timeSpan.Days, timeSpan.Hours);
        }
        else if (timeSpan.Hours > 0)
        {
            retStr = string.Format(Localize("Fomat_PeriodTime_H_M"), timeSpan.Hours, timeSpan.Minutes);
        }
        else if (timeSpan.Minutes > 0)
        {
            retStr = string.Format(Localize("Fomat_PeriodTime_M_S"), timeSpan.Minutes, timeSpan.Seconds);
        }
        else
        {
            retStr = string.Format(Localize("Fomat_PeriodTime_S"), timeSpan.Seconds);
        }

        return retStr;
    }

    public static string GetTimeString(System.TimeSpan timeSpan)
    {
        string retStr = string.Empty;

        // Same cascade as GetRemainTimeString but with the Fomat_Time terms, which receive three
        // values when days are present.
        if (timeSpan.Days > 0)
        {
            retStr = string.Format(Localize("Fomat_Time_D_H_M"), timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
        }
        else if (timeSpan.Hours > 0)
        {
            retStr = string.Format(Localize("Fomat_Time_H_M"), timeSpan.Hours, timeSpan.Minutes);
        }
        else if (timeSpan.Minutes > 0)
        {
            retStr = string.Format(Localize("Fomat_Time_M_S"), timeSpan.Minutes, timeSpan.Seconds);
        }
        else
        {
            retStr = string.Format(Localize("Fomat_Time_S"), timeSpan.Seconds);
        }
        return retStr;
    }

    public static string GetDateTimeString(System.DateTime dateTime)
    {
        // Each field is zero-padded to two digits, so month 3 becomes "03", and the four strings
        // go to the localized format in month, day, hour, minute order.
        string strMon = dateTime.Month > 9 ? dateTime.Month.ToString() : string.Format("0{0}", dateTime.Month);
        string strDay = dateTime.Day > 9 ? dateTime.Day.ToString() : string.Format("0{0}", dateTime.Day);
        string strHour = dateTime.Hour > 9 ? dateTime.Hour.ToString() : string.Format("0{0}", dateTime.Hour);
        string strMin = dateTime.Minute > 9 ? dateTime.Minute.ToString() : string.Format("0{0}", dateTime.Minute);

        return string.Format(Localize("Fomat_Time_Mt_D_H_M"), strMon, strDay, strHour, strMin);
    }

    public static Vector3 GetWorldToSceenPos(GameObject wObj, int guiLayer)
    {
        // Convert the position from one camera to another
        Camera wCam = NGUITools.FindCameraForLayer(wObj.layer);
        if (wCam == null)
            return Vector3.zero;

        Camera guiCam = NGUITools.FindCameraForLayer(guiLayer);
        if (guiCam == null)
            return Vector3.zero;

        // The world camera is the one rendering wObj's layer, and the object's own position is
        // converted, keeping the z from the UI camera.
        return guiCam.ViewportToWorldPoint(wCam.WorldToViewportPoint(wObj.transform.position));
    }

    //Arg1 : 원본값 , Arg2 : 반올림 할 소숫점 자리
    public static float Round(float val, int digits)
    {
        // System.Math.Round defaults to round-half-to-even, so Round(1.25f, 1) gives 1.2 and
        // Round(2.5f, 0) gives 2; digits outside 0 to 15 throw.
        return (float)System.Math.Round((double)val, digits);
    }

    //Arg1 : 원본값 , Arg2 : 반올림 할 소숫점 자리
    public static string RoundToStr(float val, int digits)
    {
        val = (float)System.Math.Round((double)val, digits);

        // ToString uses the current culture, so the decimal separator may be a comma.
        return val.ToString();
    }

    // 일시정지 중에도 델타 값 반환
    public static float UnscaledDeltaTime()
    {
        return Time.unscaledDeltaTime;
    }

    public static float GameDeltaTime()
    {
        if (NSession.sm_Session != null)
        {
            if (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Game
             || NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_GameView)
            {
                // In the two game stages the step is deltaTime x (2 - DefAcceleration). With
                // DefAcceleration 0.5 it is 1.5 x deltaTime, and with 1 it is plain deltaTime.
                return Time.deltaTime + Time.deltaTime * (1f - NConstantsCS.GameSetting.DefAcceleration);
            }
        }

        return Time.deltaTime;
    }

    public static string ToRGBHex(Color c)
    {
        return string.Format("{0:X2}{1:X2}{2:X2}", ToByte(c.r), ToByte(c.g), ToByte(c.b));
    }

    private static byte ToByte(float f)
    {
        // Channels are clamped to 0..1 and scaled by 255 with truncation, and alpha is left out. r
        // = 0.5 gives 127, written "7F", and white gives "FFFFFF".
        f = Mathf.Clamp01(f);
        return (byte)(f * 255);
    }

    public static string GetMd5Hash(MD5 md5Hash, string input)
    {
        // Convert the input string to a byte array and compute the hash. 
        byte[] data = md5Hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input));

        // Create a new Stringbuilder to collect the bytes 
        // and create a string.
        StringBuilder sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data  
        // and format each one as a hexadecimal string. 
        for (int i = 0; i < data.Length; i++)
        {
            // "x2" gives two lowercase digits per byte, so a 16-byte MD5 digest becomes 32
            // characters.
            sBuilder.Append(data[i].ToString("x2"));
        }

        // Return the hexadecimal string. 
        return sBuilder.ToString();
    }

    public static bool VerifyMd5Hash(MD5 md5Hash, string input, string hash)
    {
        // Hash the input. 
        string hashOfInput = GetMd5Hash(md5Hash, input);

        // Create a StringComparer an compare the hashes.
        StringComparer comparer = StringComparer.OrdinalIgnoreCase;

        // OrdinalIgnoreCase lets an uppercase stored hash match the lowercase output of
        // GetMd5Hash.
        if (0 == comparer.Compare(hashOfInput, hash))
            return true;

        return false;
    }

    ///<summary> 
    ///UTF8格式
    ///</summary> 
    public static string ConvertToUTF8(string tempStr)
    {
        Encoding utf8 = Encoding.UTF8;

        Byte[] encodedBytes = utf8.GetBytes(tempStr);
        String decodedString = string.Empty;
        // Every UTF-8 byte, ASCII letters included, is written as '%' plus its hex value, so "A"
        // becomes "%41".
        foreach (byte b in encodedBytes)
        {
            decodedString += "%" + string.Format("{0:X}", b);
        }
        return decodedString;
    }

    public static float WrapAngle(float angle)
    {
        // C# % keeps the sign of the dividend. For non-negative input the result falls in (-180,
        // 180]: 270 gives -90 and 540 gives 180.
        angle %= 360;
        if (angle > 180)
            return angle - 360;
        return angle;
    }

    public static float UnwrapAngle(float angle)
    {
        // Non-negative angles come back unchanged, even above 360. Negative ones map into (0,
        // 360]: -90 gives 270, and -360 gives 360.
        if (angle >= 0)
            return angle;
        angle = -angle % 360;
        return 360 - angle;
    }

    public static int CompareTo(int a, int b)
    {
        return a.CompareTo(b);
    }

    public static int CompareTo(float a, float b)
    {
        return a.CompareTo(b);
    }

    public static uint IntToUint(int val)
    {
        // Outside a checked context the bits are reinterpreted, so -1 becomes 4294967295.
        return (uint)val;
    }

    public static int ComparePowerIndex(int my, int enemy)
    {
        if (my > 0 && enemy > 0)
        {
            // val is how far my exceeds enemy, as a percentage of enemy. Against an enemy of 100:
            // my 130 gives 30 and index 2, my 180 gives 80 and index 0, my 90 gives -10 and index
            // 3, and my 60 gives -40 and index 4.
            float val = (my - enemy) / (enemy / 100.0f);
            if (val < -30.0f)
            {
                return 4;
            }
            else if (val < 0.0f)
            {
                return 3;
            }
            else if (val < 51.0f)
            {
                return 2;
            }
            else if (val < 71.0f)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        // When either side is not positive, a my of 0 gives 4; every other case, including a
        // negative my or a non-positive enemy, gives 0.
        return my == 0 ? 4 : 0;
    }

    public static Color PowerColor(int index)
    {
        // Pairs with ComparePowerIndex: 2 is yellow, 3 and 4 are red, and 0, 1 or any other value
        // falls to green.
        switch (index)
        {
            case 2:
                return Color.yellow;

            case 3:
            case 4:
                return Color.red;
        }
        return Color.green;
    }
}
