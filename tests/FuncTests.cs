/*
 * Drives the function menu, save slots and title loading through Play's key helper and checks the
 * canvas fields and window text that result. Saves go to the files from MainCanvas.getSavePath: 0
 * and 1 are the two slots and 2 the auto-save, which the title menu lists in that order. The tests
 * change that shared path, so each one deletes or restores what it needs first.
 */
using System.IO;
using Xunit;

public class FuncTests
{
    /// <summary>
    /// Opens row r of the function menu with the digit 5.
    /// </summary>
    static void func(MainCanvas a, int r)
    {
        Play.key(a, 14);
        // Each key 1 moves the choice one row down, so r steps reach row r.
        for (int b = 0; b < r; b++)
        {
            Play.key(a, 1);
        }
        Play.key(a, 4);
    }

    [Fact]
    public void SettingsAreChosenInTheFunctionMenu()
    {
        var a = Play.newGame();
        func(a, 0);
        Play.key(a, 1);
        Play.key(a, 1);
        Play.key(a, 4);
        // Setting 3 gives setFund three label and value pairs, which makes six text rows.
        Assert.Equal(3, a.m_sba[4]);
        Assert.Equal(6, TUWnd.m_ia2Text[a.m_iWndFund].Length);
        // Choosing a setting closes the fund submenu, the function menu and the command menu
        // together.
        Assert.Equal(0, a.m_bCmd + a.m_bCFunc + a.m_bCFCPut);
        func(a, 3);
        Play.key(a, 1);
        Play.key(a, 1);
        Play.key(a, 4);
        Assert.Same(a.m_fontT, a.getDJFont());
        func(a, 4);
        Play.key(a, 4);
        Play.key(a, 1);
        Play.key(a, 1);
        Play.key(a, 1);
        Play.key(a, 4);
        Assert.Equal(0, a.m_sba[5]);
        Assert.Equal(1, a.m_sba[2]);
        Assert.Equal("Pause: On", TUW_Text.m_sa[TUWnd.getText(a.m_iWndCFCEtc, 3)].m_s);
        // Cancel closes only the Other submenu and leaves the function menu open.
        Play.key(a, 5);
        Assert.Equal(0, a.m_bCFCEtc);
        Assert.Equal(1, a.m_bCFunc);
    }

    [Fact]
    public void SavedGameComesBackFromTheTitle()
    {
        var a = Play.newGame();
        a.m_sba[2] = 1;
        // d is the game time one day on, which the loaded save must bring back.
        long d = a.m_la[0] + 86400000L;
        a.setMapTyp(10, 20, 4);
        Rail.add(1000, 2000, 1000, 2100);
        int b, c = Building.add(30, 40, 12);
        a.setMapTyp(30, 40, 12, c);
        a.m_la[0] += 86400000L;
        a.m_la[1] = 1234L;
        func(a, 4);
        Play.key(a, 1);
        Play.key(a, 4);
        Assert.True(File.Exists(MainCanvas.getSavePath(0)));
        // Every saved change is undone in memory, so only loading slot 1 can restore them.
        a.setMapTyp(10, 20, 2);
        Rail.resize(0);
        Building.resize(0);
        a.m_la[1] = 0L;
        a.setMapIdx(30, 40, 5);
        func(a, 4);
        // Four rows down is "Back to title", and state 2 is the title.
        for (b = 0; b < 4; b++)
        {
            Play.key(a, 1);
        }
        Play.key(a, 4);
        Assert.Equal(2, a.m_iState);
        // The keys pick Start, then Continue, then Slot 1, and state 11 is play.
        Play.key(a, 4);
        Play.key(a, 1);
        Play.key(a, 4);
        Play.key(a, 4);
        Assert.Equal(11, a.m_iState);
        Assert.Equal(4, a.getMapTyp(10, 20));
        Assert.Equal(1, Rail.size());
        Assert.Equal(2100, Rail.m_iTX[0]);
        Assert.Equal(c, a.getMapIdx(30, 40));
        Assert.Equal(1234L, a.m_la[1]);
        Assert.Equal(d, a.m_la[0]);
    }

    [Fact]
    public void EmptySlotSaysSoAndAutoSaveWritesSlot2OnlyWhenTimeMoved()
    {
        File.Delete(MainCanvas.getSavePath(1));
        File.Delete(MainCanvas.getSavePath(2));
        var a = Play.newGame();
        a.m_sba[2] = 1;
        a.m_lSaveDT = a.m_la[0];
        long d = a.m_la[0] + 60000L;
        // With no game time passed since m_lSaveDT, nothing is written.
        Assert.Equal(0, a.saveAuto());
        a.m_la[0] += 60000L;
        a.m_sba[5] = 0;
        Assert.Equal(0, a.saveAuto());
        Assert.False(File.Exists(MainCanvas.getSavePath(2)));
        a.m_sba[5] = 1;
        Assert.Equal(1, a.saveAuto());
        Assert.True(File.Exists(MainCanvas.getSavePath(2)));
        // A second call at the same game time writes nothing again.
        Assert.Equal(0, a.saveAuto());
        a = Play.start();
        Play.key(a, 4);
        Play.key(a, 1);
        Play.key(a, 4);
        // This path reaches Slot 2, which has no file. The canvas stays in state 7 with a message
        // until the next row, Auto-save, is chosen.
        Play.key(a, 1);
        Play.key(a, 4);
        Assert.Equal(7, a.m_iState);
        Assert.Equal("Slot 2 is empty", TUW_Text.m_sa[TUWnd.getText(a.m_iWndMsg, 0)].m_s);
        Play.key(a, 1);
        Play.key(a, 4);
        Assert.Equal(11, a.m_iState);
        Assert.Equal(d, a.m_la[0]);
    }

    [Fact]
    public void SaveThatCannotBeWrittenFailsAndSaysSo()
    {
        var a = Play.newGame();
        // A MemoryStream over a fixed 16-byte array cannot grow, so writing the save record
        // throws.
        Assert.ThrowsAny<System.Exception>(() => a.SPWrite(new DataOutputStream(new MemoryStream(new byte[16])), a.getSaveAry(0)[4]));
        File.Delete(MainCanvas.getSavePath(2));
        // A directory where the save file should be makes the write fail. The finally block
        // removes it so other tests can use the path.
        Directory.CreateDirectory(MainCanvas.getSavePath(2));
        a.m_sba[5] = 1;
        long d = a.m_lSaveDT;
        a.m_la[0] = d + 60000L;
        try
        {
            Assert.Equal(0, a.saveAuto());
        }
        finally
        {
            Directory.Delete(MainCanvas.getSavePath(2));
        }
        // A failed save leaves m_lSaveDT unchanged, shows a message and leaves no temporary file
        // behind.
        Assert.Equal(d, a.m_lSaveDT);
        Assert.Equal("Save failed", TUW_Text.m_sa[TUWnd.getText(a.m_iWndMsg, 0)].m_s);
        Assert.False(File.Exists(MainCanvas.getSavePath(2) + ".tmp"));
    }
}
