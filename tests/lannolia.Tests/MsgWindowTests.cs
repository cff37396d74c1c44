// Select boards of ScriptMsgWindow: ids, cursor and keys.
using System.Linq;
using UnityEngine;
using Xunit;
using lannolia;

public class MsgWindowTests
{
    static ScriptMsgWindow Board()
    {
        TestHost.Fresh();
        new GameObject("controller").AddComponent<ScriptController>();
        return new GameObject("mw").AddComponent<ScriptMsgWindow>();
    }

    [Fact]
    public void TheFirstSelectFromNewSelectGetsACursorAndItsTextButtonsAnswerTheKeys()
    {
        ScriptMsgWindow mw = Board();
        int id = mw.newSelect();
        mw.addSelectBtn(id, "Yes");
        mw.addSelectBtn(id, "No");
        mw.waitSelect(id);
        // newSelect() without an id gave 0, as the object name ScriptMsgWindow:0 shows.
        Assert.NotNull(GameObject.Find("mw/ScriptMsgWindow:0/cursor"));
        TestHost.Wait(0.4f);
        TestHost.Do("key DownArrow");
        TestHost.Wait(0.3f);
        TestHost.Do("key Return");
        // Buttons count from 1, so one Down from the first button lands on button 2.
        Assert.Equal(2, mw.getSelectBtn(id));
    }

    [Fact]
    public void NewSelectAgainKeepsOneCursorAndStartsItOnTheFirstButton()
    {
        ScriptMsgWindow mw = Board();
        mw.newSelect(1);
        for (int i = 1; i <= 3; i++) mw.addSelectBtn(1, i, "b" + i, 0, i, 0, 1, 1);
        mw.waitSelect(1);
        TestHost.Wait(0.4f);
        TestHost.Do("key UpArrow");   // wraps to the third button
        mw.newSelect(1);
        mw.addSelectBtn(1, 1, "only", 0, 1, 0, 1, 1);
        mw.waitSelect(1);
        TestHost.Wait(0.4f);
        Assert.Single(GameObject.Find("mw/ScriptMsgWindow:1").transform.Cast<Transform>(), t => t.name == "cursor");
        TestHost.Do("key Return");
        // Return picks 1, so the cursor moved to the third button did not carry over into the new
        // select.
        Assert.Equal(1, mw.getSelectBtn(1));
    }
}
