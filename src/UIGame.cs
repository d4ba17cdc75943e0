// PLACEHOLDER (issue 4): compile-only, every member throws.
using System;
using UnityEngine.UI;
using FYUI;

public class UIGame : UIBase
{
    public Game game;
    public Text textStar2;
    public Text textStar3;
    public virtual void OnClickBtnReturn() { throw new NotImplementedException(); }
    public void OnClickBtnRestart() { throw new NotImplementedException(); }
    public void OnClickBtnNextLevel() { throw new NotImplementedException(); }
}
