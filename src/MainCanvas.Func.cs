using System.IO;

/// <summary>
/// The function menu (settings, save) and the loading of saved games.
/// </summary>
internal partial class MainCanvas
{
    /// <summary>
    /// Opens window n of the function menu (fund window, balance, refresh rate, font, other)
    /// with the row of the current setting chosen.
    /// </summary>
    public void openFunc(int n)
    {
        int[] a = { m_iWndCFCPut, m_iWndCFCBalance, m_iWndCFCRRate, m_iWndCFCFont, m_iWndCFCEtc };
        int[] b = { m_sba[4], 0, m_sba[13], m_sba[14], 0 };
        m_bCFCPut = n == 0 ? 1 : 0;
        m_bCFCBalance = n == 1 ? 1 : 0;
        m_bCFCRRate = n == 2 ? 1 : 0;
        m_bCFCFont = n == 3 ? 1 : 0;
        m_bCFCEtc = n == 4 ? 1 : 0;
        setFuncText();
        TUWnd2.select(a[n], b[n]);
        repaint();
    }

    /// <summary>
    /// Writes the rows that show values: the balance and the states of auto-save and pause.
    /// </summary>
    public void setFuncText()
    {
        int a;
        for (a = 0; a < 6; a++)
        {
            TUWnd.setString(m_iWndCFCBalance, a, new J_String(string.Format("{0}, {1}: {2:N0}",
                a < 3 ? "Income" : "Expenses", new[] { "day", "month", "year" }[a % 3], m_sdwa[a < 3 ? a : a + 3])));
        }
        TUWnd.setString(m_iWndCFCEtc, 0, new J_String("Auto-save: " + (m_sba[5] != 0 ? "On" : "Off")));
        TUWnd.setString(m_iWndCFCEtc, 3, new J_String("Pause: " + (m_sba[2] != 0 ? "On" : "Off")));
    }

    /// <summary>
    /// The open window of the function menu: a pick sets its value and closes the menus, the
    /// toggles of "Other" stay open; cancel goes back to the function menu.
    /// </summary>
    public void frameFunc()
    {
        int a, b = m_bCFCPut != 0 ? m_iWndCFCPut : m_bCFCBalance != 0 ? m_iWndCFCBalance : m_bCFCRRate != 0 ? m_iWndCFCRRate : m_bCFCFont != 0 ? m_iWndCFCFont : m_iWndCFCEtc;
        setFuncText();
        a = checkWndKey(b);
        if (a < 0 || a > 0 && b == m_iWndCFCBalance)
        {
            m_bCFCPut = m_bCFCBalance = m_bCFCRRate = m_bCFCFont = m_bCFCEtc = 0;
        }
        else if (a > 0 && b != m_iWndCFCEtc)
        {
            m_sba[b == m_iWndCFCPut ? 4 : b == m_iWndCFCRRate ? 13 : 14] = (sbyte)(a - 1);
            closeCmd();
            setFund();
        }
        else if (a == 1 || a == 4)
        {
            m_sba[a == 1 ? 5 : 2] = (sbyte)(1 - m_sba[a == 1 ? 5 : 2]);
            setFuncText();
        }
        else if (a == 2 || a == 3)
        {
            closeCmd();
            saveGame(a - 2, 1);
        }
        else if (a == 5)
        {
            closeCmd();
            setTitle(2, m_iWndTitleMenu);
        }
        repaint();
    }

    /// <summary>
    /// The saved arrays in the order setSaveAry reads them; with e of 1 each is an empty array
    /// of its type, for SPRead to fill.
    /// </summary>
    public MTP[] getSaveAry(int e)
    {
        object[] a = { m_sba, m_swa, m_sdwa, m_la, m_sbaMapTyp, m_sbaMapVal, Bunki.m_sbaDia, Bunki.m_y, Bunki.m_x,
            Bunki.m_my, Bunki.m_mx, RndMap, Station.m_Y, Station.m_X, Station.m_PDH, Station.m_PDO, Station.m_PLM,
            Station.m_PTM, Station.m_aSS, Station.m_sName, Train.m_n, Train.m_aRN, Train.m_aRP, Train.m_NF, Train.m_NP,
            Train.m_aPaH, Train.m_aPaO, Train.m_SP, Train.m_Typ, Train.m_Clr, Train.m_IncomeD, Train.m_IncomeM,
            Train.m_IncomeY, Train.m_aMY, Train.m_aMX, Train.m_aRY, Train.m_aRX, BuyTrainClr, Rail.m_iFY, Rail.m_iFX,
            Rail.m_iTY, Rail.m_iTX, Form.m_st, Form.m_rail, Form.m_rp, Form.m_DD, Form.m_my, Form.m_mx, StBuild.m_st,
            StBuild.m_my, StBuild.m_mx, Building.m_type, Building.m_my, Building.m_mx, Building.m_in, Building.m_out };
        MTP[] b = new MTP[a.Length];
        int c;
        for (c = 0; c < a.Length; c++)
        {
            MTP d = b[c] = new MTP("A" + c);
            d.sb = a[c] is sbyte[] f ? e != 0 ? new sbyte[0] : f : null;
            d.sw = a[c] is short[] g ? e != 0 ? new short[0] : g : null;
            d.sdw = a[c] is int[] h ? e != 0 ? new int[0] : h : null;
            d.sqw = a[c] is long[] i ? e != 0 ? new long[0] : i : null;
        }
        return b;
    }

    /// <summary>
    /// The scratchpad file of slot 0, 1 or 2 (2 is the auto-save), beside the program.
    /// </summary>
    public static string getSavePath(int slot)
    {
        return Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "save" + slot + ".dat");
    }

    /// <summary>
    /// Writes the game into slot; mode 1 tells the player so. The game is written beside the slot
    /// and takes its place only when all of it was written, so a save that fails (a full disk)
    /// keeps the slot as it was, says so and returns 0.
    /// </summary>
    public byte saveGame(int slot, int mode)
    {
        byte d = 1;
        string e = getSavePath(slot), f = e + ".tmp";
        try
        {
            using (FileStream a = File.Create(f))
            {
                DataOutputStream b = new DataOutputStream(new BufferedStream(a));
                foreach (MTP c in getSaveAry(0))
                {
                    SPWrite(b, c);
                }
                b.close();
            }
            if (File.Exists(e))
            {
                File.Replace(f, e, null);
            }
            else
            {
                File.Move(f, e);
            }
            m_lSaveDT = m_la[0];
        }
        catch (System.Exception)
        {
            File.Delete(f);
            d = 0;
        }
        if (d == 0 || mode != 0)
        {
            putMsg(new J_String(d == 0 ? "Save failed" : "Saved to slot " + (slot + 1)), 2000);
        }
        repaint();
        return d;
    }

    /// <summary>
    /// Reads slot back, rebuilds what is derived from it (tile indices, 3D ground)
    /// and continues that game; an empty slot only says so.
    /// </summary>
    public void loadGame(int slot)
    {
        int a, b;
        MTP[] c = getSaveAry(1);
        if (!File.Exists(getSavePath(slot)))
        {
            putMsg(new J_String(slot == 2 ? "No auto-save yet" : "Slot " + (slot + 1) + " is empty"), 2000);
            repaint();
            return;
        }
        using (FileStream d = File.OpenRead(getSavePath(slot)))
        {
            DataInputStream f = new DataInputStream(new BufferedStream(d));
            foreach (MTP g in c)
            {
                SPRead(f, g);
            }
        }
        setSaveAry(c);
        System.Array.Clear(m_sdwaMapIdx, 0, 65536);
        setMapIdxAll();
        for (a = 0; a < 256; a++)
        {
            for (b = 0; b < 256; b++)
            {
                setMapTyp3D(a, b);
            }
        }
        enterGame();
    }
}
