/*
 * Reads a space-separated option string that another process writes into a named memory-mapped
 * file, and mirrors it into the robot viewer's UI. Start opens the mapping named by the
 * "-memorymappedfilename" command-line option. Each frame, Update reads a fixed 1260-char block
 * and skips it if it matches the previous frame. Otherwise it parses option/value tokens and
 * pushes the results into input fields, the online badge, the coordinate label, the user-area
 * events and RobotSelector. Locale changes relabel the static GUI texts through WordDB, and while
 * the mapping is missing or unreadable the view stays in its offline look.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using Assets.Scripts;

public class RecieveCommand : MonoBehaviour
{
    /// <summary>
    /// Receives geometry and model type through ChangeRobotInfo, but only on frames whose data
    /// carries "-isonline true".
    /// </summary>
    public RobotSelector RobotSelector;

    //Position
    public InputField   XPosInput;
    public InputField   YPosInput;
    public InputField   ZPosInput;
    public InputField   E1PosInput;
    public InputField   E2PosInput;
    public InputField   RxPosInput;
    public InputField   RyPosInput;
    public InputField   RzPosInput;

    public InputField   Ax1PosInput;
    public InputField   Ax2PosInput;
    public InputField   Ax3PosInput;
    public InputField   Ax4PosInput;
    public InputField   Ax5PosInput;
    public InputField   Ax6PosInput;

    //Load
    public InputField   Ax1LoadInput;
    public InputField   Ax2LoadInput;
    public InputField   Ax3LoadInput;
    public InputField   Ax4LoadInput;
    public InputField   Ax5LoadInput;
    public InputField   Ax6LoadInput;
    //Tool
    public InputField   TxInput;
    public InputField   TyInput;
    public InputField   TzInput;
    public Text         CoordinateSystemInput;

    /// <summary>
    /// Badge whose child Text and own Image are relabelled and recoloured by DoOnlineStatus and
    /// DoOfflineStatus.
    /// </summary>
    public GameObject   IsOnlineInput;
    /// <summary>
    /// Raised only when the parsed online flag differs from the stored one, not on every frame.
    /// </summary>
    public event Action<bool> IsOnlineChanged;
    public bool IsOnline {
        get { return isOnline; }
        private set {
            if (isOnline == value)
                return;

            isOnline = value;
            IsOnlineChanged?.Invoke(isOnline);
        }
    }

    public event Action<Locale> LocaleChanged;

    /// <summary>
    /// Setting a different value raises LocaleChanged and then relabels the whole GUI through
    /// UpdateLocale; setting the same value does nothing.
    /// </summary>
    public Locale CurrentLocale {
        get { return locale; }
        private set {
            if (locale == value)
                return;

            locale = value;
            LocaleChanged?.Invoke(locale);
            UpdateLocale();
        }
    }

    // User Coordinate
    public string UserCoordinateOfsX { get; private set; }
    public string UserCoordinateOfsY { get; private set; }
    public string UserCoordinateOfsZ { get; private set; }

    //Camera
    public Camera MainCamera;

    public Material Ground;

    //GUI
    public UnityEngine.EventSystems.UIBehaviour SizeText;
    public UnityEngine.EventSystems.UIBehaviour TransparencyText;
    public UnityEngine.EventSystems.UIBehaviour TransparencyRateText;
    public UnityEngine.EventSystems.UIBehaviour TrajectorySizeText;
    public UnityEngine.EventSystems.UIBehaviour TrajectoryDisplayText;
    public UnityEngine.EventSystems.UIBehaviour TrajectoryClearText;
    public UnityEngine.EventSystems.UIBehaviour ZoomText;

    public UnityEngine.EventSystems.UIBehaviour TcpPositionLimitText;
    public UnityEngine.EventSystems.UIBehaviour UserDefinedAreaText;
    public UnityEngine.EventSystems.UIBehaviour UserDefinedArea0Text;
    public UnityEngine.EventSystems.UIBehaviour UserDefinedArea1Text;
    public UnityEngine.EventSystems.UIBehaviour UserDefinedArea2Text;
    public UnityEngine.EventSystems.UIBehaviour UserDefinedArea3Text;
    public UnityEngine.EventSystems.UIBehaviour UserDefinedArea4Text;

    /// <summary>
    /// Inspector-wired events fired with the current user areas at the end of every frame whose
    /// data changed, whether or not the areas themselves changed.
    /// </summary>
    [SerializeField]
    private UserAreaChangedEvent OnUserArea0Change;
    [SerializeField] 
    private UserAreaChangedEvent OnUserArea1Change;
    [SerializeField] 
    private UserAreaChangedEvent OnUserArea2Change;
    [SerializeField] 
    private UserAreaChangedEvent OnUserArea3Change;
    [SerializeField] 
    private UserAreaChangedEvent OnUserArea4Change;

    /// <summary>
    /// Unlike the position texts, these keep their last received value across frames in which their
    /// option is absent, and stay null until first received.
    /// </summary>
    public Area TcpLimitArea { get; private set; }
    public Area UserArea0 { get; private set; }
    public Area UserArea1 { get; private set; }
    public Area UserArea2 { get; private set; }
    public Area UserArea3 { get; private set; }
    public Area UserArea4 { get; private set; }

    private enum MonitorData
    {
        X,
        Y,
        Z
    }
    private enum OperationData
    {
        CommandType,
        OperationType,
        PosX,
        PosY,
        PosZ,
        PosE,
        Spd,
        Acc,
        Dec,
        ArcX,
        ArcY,
        ArchHigh,
        ArchUp,
        ArchDown,

    }
    private enum CommandType
    {
        Monitor,
        ConstJog,
        InchingJog,
        StepTestOperation,
        Stop
    }
    private enum ConstJog
    {
        XSpd,
        YSpd,
        ZSpd,
    }
    private enum InchingJog
    {
        Spd,
        XDistance,
        YDistance,
        ZDistance,
    }

    /// <summary>
    /// Placeholder shown for any position, axis or load value that the latest data does not supply.
    /// </summary>
    private string nonValueText = "-.--";
    /// <summary>
    /// Coordinate key from the latest data. Because it is a field, it keeps its last value when
    /// "-coordinate" is missing from a frame. currentCoordinateKey is the key whose label is
    /// currently displayed.
    /// </summary>
    private string coordinateKeyStr = "0";
    private string currentCoordinateKey = "0";

    private bool isOnline;
    private Locale locale;

    /// <summary>
    /// Number of chars read from offset 0 of the mapped view each frame; chars are UTF-16, so this
    /// covers 2520 bytes.
    /// </summary>
    const int DataSize = 1260;
    /// <summary>
    /// Last online state for which the badge and colours were switched, kept apart from isOnline so
    /// UpdateOnlineStatus can detect its own transitions.
    /// </summary>
    private bool currentIsOnline;
    /// <summary>
    /// Starts as 1260 NUL chars, so a view that still holds only NULs compares equal and is
    /// skipped.
    /// </summary>
    char[] previousData = new char[DataSize];
    
    MemoryMappedFile mmf;
    MemoryMappedViewAccessor accessor;

    /// <summary>
    /// If "-memorymappedfilename" is absent, IndexOf returns -1, and index 0 then picks the program
    /// path as the mapping name.
    /// </summary>
    private void Start()
    {
        var cmds = new List<string>(Environment.GetCommandLineArgs());
        var index = cmds.IndexOf("-memorymappedfilename") + 1;
        var mmfName = cmds[index];

        // Labels the GUI once with the default locale before any data arrives.
        UpdateLocale();

        try
        {
            mmf = MemoryMappedFile.OpenExisting(mmfName);
            accessor = mmf.CreateViewAccessor();
        }
        catch
        {
            // After a failure, accessor is left null, so every Update call takes the offline
            // branch.
            OnDestroy();
        }
    }

    void Update()
    {
        // 未接続時はオフライン表示
        char[] data = new char[DataSize];
        if (accessor == null || !accessor.CanRead)
        {
            DoOfflineStatus();
            return;
        }

        // Only spaces separate tokens, so any filler chars after the final value in the block stay
        // attached to the last token.
        accessor.ReadArray(0, data, 0, data.Length);

        // 前フレームと値がまったく同じだったらスキップする
        if (data.SequenceEqual(previousData))
            return;

        #region Process Command Line Arguments
        // Splitting on single spaces and dropping empty strings makes runs of spaces harmless; "-x
        // 1.5  -y 2" yields ["-x", "1.5", "-y", "2"].
        var args = new string(data).Split(' ')
                                   .Where(d => d != "")
                                   .ToArray();
        // Every value starts as the placeholder on each parsed frame, so an option the sender
        // drops clears its field instead of keeping a stale number.
        string xpos = nonValueText;
        string ypos = nonValueText;
        string zpos = nonValueText;
        string e1pos = nonValueText;
        string e2pos = nonValueText;
        string rxpos = nonValueText;
        string rypos = nonValueText;
        string rzpos = nonValueText;

        var ax_values = new List<string>();
        var ax_loads = new List<string>();

        UserCoordinateOfsX = nonValueText;
        UserCoordinateOfsY = nonValueText;
        UserCoordinateOfsZ = nonValueText;

        var type = "";
        var baseHeight = 0f;
        var baseOffset = 0f;
        var link1Len = 0f;
        var link2Len = 0f;
        var link3Len = 0f;
        var stroke1 = 0f;
        var stroke2 = 0f;
        var stroke3 = 0f;
        var stroke4 = 0f;
        var stroke5 = 0f;
        var stroke6 = 0f;
        var armDirOffset1 = 0f;
        var armDirOffset2 = 0f;
        var armDirOffset3 = 0f;
        var jointOffset1 = 0f;
        var toolOffsetX = 0f;
        var toolOffsetY = 0f;
        var toolOffsetZ = 0f;
        var extendOfs1 = 0f;
        var isOn = false;

        // Stops one short of the end so args[i + 1] always exists, while options with several
        // values read further ahead and need the sender to supply all of them. Every token, values
        // included, is tested against the cases, because the scan does not skip consumed values.
        for (int i = 0; i < args.Length - 1; i++)
        {
            switch (args[i])
            {
                case "-x":
                    xpos = args[i + 1];
                    continue;
                case "-y":
                    ypos = args[i + 1];
                    continue;
                case "-z":
                    zpos = args[i + 1];
                    continue;

                // position
                case "-e":
                    e1pos = args[i + 1];
                    continue;
                case "-e2":
                    e2pos = args[i + 1];
                    continue;
                case "-rx":
                    rxpos = args[i + 1];
                    continue;
                case "-ry":
                    rypos = args[i + 1];
                    continue;
                case "-rz":
                    rzpos = args[i + 1];
                    continue;

                // AXIS1 - 6s
                case "-axvalue":
                    // "-axvalue" and "-axload" repeat once per axis, and order of appearance gives
                    // the axis number, so the third "-axvalue" fills Ax3PosInput.
                    ax_values.Add(args[i + 1]);
                    continue;
                case "-axload":
                    ax_loads.Add(args[i + 1]);
                    continue;

                // online flag
                case "-isonline":
                    // A value that fails to parse leaves isOn false, which blocks the
                    // RobotSelector update and drives the offline state.
                    bool.TryParse(args[i + 1], out isOn);
                    continue;

                // Model ID(ex. z_ax)
                case "-type":
                    type = args[i + 1];
                    continue;

                // Height and Length
                case "-baseheight":
                    float.TryParse(args[i + 1], out baseHeight);
                    continue;
                case "-baseoffset":
                    float.TryParse(args[i + 1], out baseOffset);
                    continue;

                // Link and Stroke
                case "-link":
                    float.TryParse(args[i + 1], out link1Len);
                    float.TryParse(args[i + 2], out link2Len);
                    float.TryParse(args[i + 3], out link3Len);
                    continue;
                case "-stroke":
                    float.TryParse(args[i + 1], out stroke1);
                    float.TryParse(args[i + 2], out stroke2);
                    float.TryParse(args[i + 3], out stroke3);
                    float.TryParse(args[i + 4], out stroke4);
                    float.TryParse(args[i + 5], out stroke5);
                    float.TryParse(args[i + 6], out stroke6);
                    continue;

                // Offset
                case "-linkofs":
                    float.TryParse(args[i + 1], out armDirOffset1);
                    float.TryParse(args[i + 2], out armDirOffset2);
                    float.TryParse(args[i + 3], out armDirOffset3);
                    continue;
                case "-jointofs":
                    float.TryParse(args[i + 1], out jointOffset1);
                    continue;
                case "-toolofs":
                    float.TryParse(args[i + 1], out toolOffsetX);
                    float.TryParse(args[i + 2], out toolOffsetY);
                    float.TryParse(args[i + 3], out toolOffsetZ);
                    continue;
                case "-extendofs":
                    float.TryParse(args[i + 1], out extendOfs1);
                    continue;

                // User Coordinate
                case "-userofs_x":
                    UserCoordinateOfsX = args[i + 1];
                    continue;
                case "-userofs_y":
                    UserCoordinateOfsY = args[i + 1];
                    continue;
                case "-userofs_z":
                    UserCoordinateOfsZ = args[i + 1];
                    continue;

                // Locale
                case "-lang":
                    // Hyphens become underscores before matching because enum member names cannot
                    // contain '-'. An unknown name leaves the locale unchanged; a valid one
                    // relabels the GUI immediately, inside the loop.
                    if (Enum.TryParse(args[i + 1].Replace("-", "_"), out Locale lang))
                        CurrentLocale = lang;
                    continue;

                // TCP Position Limit
                case "-tcplimit":
                    // A parse failure gives 0 for that coordinate; TcpLimitArea is replaced only
                    // on frames that contain this option.
                    float.TryParse(args[i + 1], out var bx);
                    float.TryParse(args[i + 2], out var by);
                    float.TryParse(args[i + 3], out var bz);
                    float.TryParse(args[i + 4], out var tx);
                    float.TryParse(args[i + 5], out var ty);
                    float.TryParse(args[i + 6], out var tz);
                    TcpLimitArea = new Area(bx, by, bz, tx, ty, tz, AreaType.Limit);
                    continue;

                // User Defined Area
                case "-userarea0":
                    // Hands over all remaining tokens, of which SetUserArea reads only the first
                    // seven. Reflection lets one helper fill any of the five area properties.
                    var userarea0Datas = args.Skip(i + 1).ToArray();
                    SetUserArea(GetType().GetProperty(nameof(UserArea0)), userarea0Datas);
                    continue;

                case "-userarea1":
                    var userarea1Datas = args.Skip(i + 1).ToArray();
                    SetUserArea(GetType().GetProperty(nameof(UserArea1)), userarea1Datas);
                    continue;

                case "-userarea2":
                    var userarea2Datas = args.Skip(i + 1).ToArray();
                    SetUserArea(GetType().GetProperty(nameof(UserArea2)), userarea2Datas);
                    continue;

                case "-userarea3":
                    var userarea3Datas = args.Skip(i + 1).ToArray();
                    SetUserArea(GetType().GetProperty(nameof(UserArea3)), userarea3Datas);
                    continue;

                case "-userarea4":
                    var userarea4Datas = args.Skip(i + 1).ToArray();
                    SetUserArea(GetType().GetProperty(nameof(UserArea4)), userarea4Datas);
                    continue;

                case "-coordinate":
                    coordinateKeyStr = args[i + 1];
                    break;
            }
        }

        // Stroke order here is the order RobotSelector appends to its comparison list.
        var strokes = new float[] { stroke1, stroke2, stroke3, stroke4, stroke5, stroke6 };
        // Robot情報が更新された場合、RobotSelectorに通知する
        if (isOn)
        {
            // Called on every changed online frame; RobotSelector itself decides whether anything
            // differs.
            RobotSelector.ChangeRobotInfo(type, baseHeight, baseOffset,
                                          link1Len, link2Len, link3Len, strokes,
                                          armDirOffset1, armDirOffset2, armDirOffset3, jointOffset1,
                                          toolOffsetX, toolOffsetY, toolOffsetZ,
                                          extendOfs1);
        }
        #endregion Process Command Line Arguments

        #region Input Value
        XPosInput.text = xpos;
        YPosInput.text = ypos;
        ZPosInput.text = zpos;
        E1PosInput.text = e1pos;
        E2PosInput.text = e2pos;
        RxPosInput.text = rxpos;
        RyPosInput.text = rypos;
        RzPosInput.text = rzpos;

        // Missing axes show the placeholder: with four "-axvalue" entries, Ax5 and Ax6 show
        // "-.--".
        Ax1PosInput.text = ax_values.Count > 0 ? ax_values[0] : nonValueText;
        Ax2PosInput.text = ax_values.Count > 1 ? ax_values[1] : nonValueText;
        Ax3PosInput.text = ax_values.Count > 2 ? ax_values[2] : nonValueText;
        Ax4PosInput.text = ax_values.Count > 3 ? ax_values[3] : nonValueText;
        Ax5PosInput.text = ax_values.Count > 4 ? ax_values[4] : nonValueText;
        Ax6PosInput.text = ax_values.Count > 5 ? ax_values[5] : nonValueText;

        Ax1LoadInput.text = ax_loads.Count > 0 ? ax_loads[0] : nonValueText;
        Ax2LoadInput.text = ax_loads.Count > 1 ? ax_loads[1] : nonValueText;
        Ax3LoadInput.text = ax_loads.Count > 2 ? ax_loads[2] : nonValueText;
        Ax4LoadInput.text = ax_loads.Count > 3 ? ax_loads[3] : nonValueText;
        Ax5LoadInput.text = ax_loads.Count > 4 ? ax_loads[4] : nonValueText;
        Ax6LoadInput.text = ax_loads.Count > 5 ? ax_loads[5] : nonValueText;
        #endregion Input Value

        IsOnline = isOn;

        #region Update Coordinate System
        // 座標変更がなければ更新しない
        if (coordinateKeyStr != currentCoordinateKey)
        {
            // ChangeCurrentCoodinate shows the raw key for any key it does not translate.
            CoordinateSystemInput.text = ChangeCurrentCoodinate(coordinateKeyStr);
            currentCoordinateKey = coordinateKeyStr;
        }
        #endregion

        // Passes the field the IsOnline setter just wrote, so it matches isOn for this frame.
        UpdateOnlineStatus(isOnline);

        // A user area is null until its option first arrives, so listeners can receive null.
        OnUserArea0Change?.Invoke(UserArea0);
        OnUserArea1Change?.Invoke(UserArea1);
        OnUserArea2Change?.Invoke(UserArea2);
        OnUserArea3Change?.Invoke(UserArea3);
        OnUserArea4Change?.Invoke(UserArea4);

        // Stored only after a fully processed frame. An exception earlier, for example from
        // Enum.Parse in SetUserArea, leaves previousData unchanged, so the same data is processed
        // again next frame.
        previousData = data;
    }

    /// <summary>
    /// Expects stringDatas as [area type name, bx, by, bz, tx, ty, tz]. Numeric parse failures
    /// become 0, an unknown type name makes Enum.Parse throw, and fewer than seven tokens throws
    /// IndexOutOfRangeException. For example, "Limit 0 0 0 100 50 20" builds Area(0, 0, 0, 100, 50,
    /// 20, AreaType.Limit) and stores it in the given property.
    /// </summary>
    void SetUserArea(PropertyInfo property, string[] stringDatas)
    {
        var areaTypeString = stringDatas[0];

        float.TryParse(stringDatas[1], out var bx);
        float.TryParse(stringDatas[2], out var by);
        float.TryParse(stringDatas[3], out var bz);
        float.TryParse(stringDatas[4], out var tx);
        float.TryParse(stringDatas[5], out var ty);
        float.TryParse(stringDatas[6], out var tz);

        var area = new Area(bx, by, bz, tx, ty, tz,
                            (AreaType)Enum.Parse(typeof(AreaType), areaTypeString));

        property.SetValue(this, area);

    }

    /// <summary>
    /// Runs every frame while no mapping is readable, and once on an online-to-offline transition.
    /// It greys the badge and darkens the camera background and the ground material.
    /// </summary>
    void DoOfflineStatus()
    {
        IsOnlineInput.GetComponentInChildren<Text>().text = "Offline";
        IsOnlineInput.GetComponent<Image>().color = new Color(0.7f, 0.7f, 0.7f, 0.85f);

        MainCamera.backgroundColor = Color.black;

        Ground.color = Color.black;
        Ground.color = new Color(0.0f, 0.0f, 0.0f, 0.3f);
    }

    /// <summary>
    /// Also redraws the coordinate label from the latest key and records that key as current.
    /// </summary>
    void DoOnlineStatus()
    {
        IsOnlineInput.GetComponentInChildren<Text>().text = "Online";
        IsOnlineInput.GetComponent<Image>().color = new Color(0.0f, 0.47f, 1.0f, 0.85f);

        MainCamera.backgroundColor = new Color(0.0f, 0.05f, 0.15f, 0.3f);
        Ground.color = new Color(0.0f, 0.13f, 0.05f, 0.3f);

        CoordinateSystemInput.text = ChangeCurrentCoodinate(coordinateKeyStr);
        currentCoordinateKey = coordinateKeyStr;
    }

    /// <summary>
    /// Also reached from Start's failure path; the null-conditional calls make it a no-op when
    /// nothing was opened.
    /// </summary>
    private void OnDestroy()
    {
        accessor?.Dispose();
        mmf?.Dispose();
    }

    /// <summary>
    /// オンライン状態を切り替える
    /// </summary>
    private void UpdateOnlineStatus(bool isOnline)
    {
        // Returns early on repeated states, so colours are rewritten only on transitions.
        // currentIsOnline starts false, so offline frames before any online frame never call
        // DoOfflineStatus from here.
        if (currentIsOnline == isOnline)
            return;

        currentIsOnline = isOnline;
        if (isOnline)
        {
            DoOnlineStatus();
        }
        else
        {
            DoOfflineStatus();
        }
    }

    /// <summary>
    /// Reads the locale field, so it must run after that field is updated, as the CurrentLocale
    /// setter does. Each label behaviour needs a Text in its children for GetComponentInChildren to
    /// find.
    /// </summary>
    void UpdateLocale()
    {
        var db = WordDB.Instance;

        //GUI
        TransparencyText.GetComponentInChildren<Text>().text = db.GetText("transparency.text", locale);
        TrajectorySizeText.GetComponentInChildren<Text>().text = db.GetText("trajectorysize.text", locale);
        TrajectoryDisplayText.GetComponentInChildren<Text>().text = db.GetText("trajectorydisplay.text", locale);
        TrajectoryClearText.GetComponentInChildren<Text>().text = db.GetText("trajectoryclear.text", locale);
        ZoomText.GetComponentInChildren<Text>().text = db.GetText("zoom.text", locale);

        SizeText.GetComponentInChildren<Text>().text = db.GetText("size.text", locale);
        TransparencyRateText.GetComponentInChildren<Text>().text = db.GetText("transparency_rate.text", locale);

        TcpPositionLimitText.GetComponentInChildren<Text>().text = db.GetText("tcp_positionlimit.text", locale);
        UserDefinedAreaText.GetComponentInChildren<Text>().text = db.GetText("userdefinedarea.text", locale);
        UserDefinedArea0Text.GetComponentInChildren<Text>().text = db.GetText("userdefinedarea0.text", locale);
        UserDefinedArea1Text.GetComponentInChildren<Text>().text = db.GetText("userdefinedarea1.text", locale);
        UserDefinedArea2Text.GetComponentInChildren<Text>().text = db.GetText("userdefinedarea2.text", locale);
        UserDefinedArea3Text.GetComponentInChildren<Text>().text = db.GetText("userdefinedarea3.text", locale);
        UserDefinedArea4Text.GetComponentInChildren<Text>().text = db.GetText("userdefinedarea4.text", locale);

        // Uses currentCoordinateKey, the key already displayed, so a locale change retranslates
        // the label without applying a pending key.
        CoordinateSystemInput.text = ChangeCurrentCoodinate(currentCoordinateKey);
    }

    /// <summary>
    /// Keys "0" to "3" map to WordDB ids translated in the current locale; any other key is shown
    /// as is, so "7" displays "7".
    /// </summary>
    string ChangeCurrentCoodinate(string key)
    {
        string id;
        switch (key)
        {
            case "0":
                id = "basecoordinatesystem.text";
                break;
            case "1":
                id = "userorigin1.text";
                break;
            case "2":
                id = "userorigin2.text";
                break;
            case "3":
                id = "userorigin3.text";
                break;
            default:
                return key.ToString();
        }

        return WordDB.Instance.GetText(id, locale);
    }
}
