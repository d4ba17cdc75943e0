/*
 * Map editor built on the game screen: it encodes the board into a text map code and rebuilds the
 * board from one. A code is a fixed three-character header and a body. The header's second and
 * third characters hold the two-star and three-star values, with two-star kept at least three-star
 * and both within 0 to 63. In the body, values up to 31 skip that many empty cells in row-major
 * order, and larger values are unit codes placed at the current cell. VaildMapCode gates loading,
 * testing and sharing; sharing writes a screenshot PNG before DoShare.
 */
using GalroLin;
using FYUI;
using GameToolkit.Localization;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using cn.sharesdk.unity3d;

/// <summary>
/// 游戏界面
/// </summary>
public partial class UIMapEdit : UIGame
{
    public InputField inputCode;
    public InputField inputStar3;
    public InputField inputStar2;

    public InputField inputCodeInput;

    /// <summary>
    /// Parsed copies of the star inputs. ReCalMapCode encodes them and RefreshMapCode fills them
    /// from a code.
    /// </summary>
    private int nStar3;
    private int nStar2;

    protected override void Start()
    {
        base.Start();
        textStar2.text = "<";
        textStar3.text = "<";
        inputCodeInput.text = string.Empty;
    }

    public override void Open(object parameterOpen = null)
    {
        base.Open(parameterOpen);
        UIManager.CloseUI(UIType.UIBottomBar);
        UIManager.CloseUI(UIType.UIUnitSelect);
        if (parameterOpen != null)
        {
            string p = parameterOpen as string;
            // A valid code passed on open is loaded silently; otherwise the stars come from the
            // current text of the input fields.
            if (p != null && p != string.Empty && VaildMapCode(p,false))
            {
                RefreshMapCode(p);
                return;
            }
        }
        nStar3 = int.Parse(inputStar3.text);
        nStar2 = int.Parse(inputStar2.text);
    }

    public void OnInputMapCode()
    {
        string s = inputCodeInput.text;
        if(VaildMapCode(s))
        {
            RefreshMapCode(s);
        }
        // The entry field is cleared whether or not the code was accepted.
        inputCodeInput.text = string.Empty;
    }

    public void RefreshMapCode(string mapCode)
    {
        inputCode.text = mapCode;
        string sCodeHeader = mapCode.Substring(0, 3);
        // Walks the header backwards so three-star is read before two-star can be raised to match
        // it. Index 0 is ignored.
        for (int i = sCodeHeader.Length - 1; i >= 0; --i)
        {
            if (i == 2)
            {
                nStar3 = NDecimalSystem.ToBaseNNumInt(sCodeHeader[i].ToString());
                inputStar3.text = nStar3.ToString();
            }
            else if (i == 1)
            {
                nStar2 = NDecimalSystem.ToBaseNNumInt(sCodeHeader[i].ToString());
                if (nStar2 < nStar3)
                {
                    nStar2 = nStar3;
                    inputStar2.text = nStar3.ToString();
                }
                else
                {
                    inputStar2.text = nStar2.ToString();
                }
            }
        }
        string sMapInfo = mapCode.Substring(3, mapCode.Length - 3);
        // Units are placed 0.2 seconds later through TimerManager, while the star fields change at
        // once.
        TimerManager.SetTimeout(0.2f, () =>
        {
            int key = 0;
            for (int i = 0; i < sMapInfo.Length; ++i)
            {
                string v = sMapInfo[i].ToString();
                int n = NDecimalSystem.ToBaseNNumInt(v);
                if (n <= 31)
                {
                    key += n;
                }
                else
                {
                    // The running key is a row-major cell number, e.g. with a run of 3 before the
                    // first unit, it lands at x = 3, y = 0 when MAP_X_MAX exceeds 3.
                    game.SetPosUnitInMapEditor(key % Game.MAP_X_MAX, key / Game.MAP_X_MAX, v);
                    ++key;
                }
            }
        }); 
    }

    public void ReCalMapCode()
    {
        string sStar3 = NDecimalSystem.ToBaseNStringInt(nStar3);
        string sStar2 = NDecimalSystem.ToBaseNStringInt(nStar2);
        // The header always starts with "0", then two-star, then three-star, matching what
        // RefreshMapCode reads back.
        string sNum = "0" + sStar2 + sStar3;
        int nAppendNoneTmp = 0;
        for (int y = 0; y < Game.MAP_Y_MAX; ++y)
        {
            for (int x = 0; x < Game.MAP_X_MAX; ++x)
            {
                // Scans rows then columns, the same order RefreshMapCode uses to turn the key back
                // into x and y.
                Unit unit = Game.GetPosUnit(x, y, Unit.SIDE_TYPE.All);
                if (unit == null)
                {
                    nAppendNoneTmp++;
                }
                else
                {
                    if (nAppendNoneTmp > 0)
                    {
                        // One run character holds at most 31, so longer runs are split, e.g. 70
                        // empty cells become 31, 31, then 8.
                        if (nAppendNoneTmp > 31)
                        {
                            sNum += NDecimalSystem.ToBaseNStringInt(31);
                            nAppendNoneTmp -= 31;
                        }
                        if (nAppendNoneTmp > 31)
                        {
                            sNum += NDecimalSystem.ToBaseNStringInt(31);
                            nAppendNoneTmp -= 31;
                        }
                        sNum += NDecimalSystem.ToBaseNStringInt(nAppendNoneTmp);
                    }
                    // Empty cells after the last unit are never written, since a run is only
                    // flushed when a unit follows it.
                    sNum += UnitManager.GetCode(unit);
                    nAppendNoneTmp = 0;
                }
            }
        }

        inputCode.text = sNum;
    }

    public override void OnClickBtnReturn()
    {
        base.OnClickBtnReturn();
    }

    public void OnStar3ValueEnd()
    {
        // Empty or non-numeric text counts as 0. The range is clamped to 0..63 after parsing.
        if (!int.TryParse(inputStar3.text, out nStar3))
        {
            inputStar3.text = "0";
        }
        if (nStar3 > 63)
        {
            nStar3 = 63;
            inputStar3.text = "63";
        }
        else if(nStar3 < 0)
        {
            nStar3 = 0;
            inputStar3.text = "0";
        }

        // Keeps two-star at least three-star, e.g. raising three-star to 10 lifts a two-star of 5
        // to 10.
        if (nStar2 < nStar3)
        {
            nStar2 = nStar3;
            inputStar2.text = nStar3.ToString();
        }
        ReCalMapCode();
    }

    public void OnStar2ValueEnd()
    {
        if (!int.TryParse(inputStar2.text, out nStar2))
        {
            inputStar2.text = "0";
        }
        // Raising to the three-star value is checked first, so the 63 cap applies only when
        // two-star was not raised.
        if (nStar2 < nStar3)
        {
            nStar2 = nStar3;
            inputStar2.text = nStar3.ToString();
        }
        else if(nStar2 > 63)
        {
            nStar2 = 63;
            inputStar2.text = "63";
        }
        ReCalMapCode();
    }

    private bool VaildMapCode(string sMapCode, bool showTip = true)
    {
        // A code needs the three header characters plus at least one body character. It also needs
        // a castle and a non-obstacle unit on the My side; body values naming no unit are skipped.
        if (sMapCode == string.Empty || sMapCode.Length <= 3)
        {
            if (showTip)
            {
                UIManager.OpenUI(UIType.UIToastBox, CanvasType.UIPopup, DataManager.GetText("MapEditorErrorTipCommon"));
            }
            return false;
        }
        string sMapInfo = sMapCode.Substring(3, sMapCode.Length - 3);
        bool bHasCastle = false;
        bool bHasMyChessman = false;
        for (int i = 0; i < sMapInfo.Length; ++i)
        {
            string v = sMapInfo[i].ToString();
            int n = NDecimalSystem.ToBaseNNumInt(v);
            if (n > 31)
            {
                Unit unit = UnitManager.GetUnit(v);
                if(unit == null)
                {
                    continue;
                }
                if (unit.type == Unit.UNIT_TYPE.Castle)
                {
                    bHasCastle = true;
                }
                else if (unit.type != Unit.UNIT_TYPE.Obstacle && unit.side == Unit.SIDE_TYPE.My)
                {
                    bHasMyChessman = true;
                }
            }
        }

        if (!bHasCastle)
        {
            if (showTip)
            {
                UIManager.OpenUI(UIType.UIToastBox, CanvasType.UIPopup, DataManager.GetText("MapEditorErrorTipNoneCastle"));
            }
            return false;
        }

        if (!bHasMyChessman)
        {
            if (showTip)
            {
                UIManager.OpenUI(UIType.UIToastBox, CanvasType.UIPopup, DataManager.GetText("MapEditorErrorTipNoneChessman"));
            }
            return false;
        }
        return true;
    }

    public void OnMapTest()
    {
        string mapCode = inputCode.text;
        if (VaildMapCode(mapCode))
        {
            // This screen and every popup are closed and the current game destroyed before a new
            // Game with level -2 is built from the code 0.2 seconds later.
            UIManager.DestroyUI(type);
            UIManager.CloseAllPopupUI();
            game.Destroy();
            TimerManager.SetTimeout(0.2f, () =>
            {
                game = new Game(-2, UILevelMap.ChapterMode.Normal, mapCode);
            });
        }
    }

    public void OnShareMapCode()
    {
        if (!VaildMapCode(inputCode.text))
        {
            return;
        }
        StartCoroutine(UploadPNG());
    }

    IEnumerator UploadPNG()
    {
        // We should only read the screen after all rendering is complete
        yield return new WaitForEndOfFrame();
        
        // Create a texture the size of the screen, RGB24 format
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        // Encode texture into PNG
        byte[] bytes = tex.EncodeToPNG();
        // The encoded bytes already hold the image, so the texture is released before writing the
        // file.
        Destroy(tex);

        // Each share overwrites the same file in persistentDataPath.
        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/onMobileSavedScreen.png", bytes);

        DoShare();
    }

    private void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            Debug.Log("share result :");
            Debug.Log(MiniJSON.jsonEncode(result));
        }
        else if (state == ResponseState.Fail)
        {
            Debug.Log("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            Debug.Log("cancel !");
        }
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void Close()
    {
        // The bottom bar and unit selector, closed in Open, are reopened when the editor closes.
        base.Close();
        UIManager.OpenUI(UIType.UIBottomBar, CanvasType.UIMain, null);
        UIManager.OpenUI(UIType.UIUnitSelect, CanvasType.UIMain, null);
    }
}
