/*
 * Hosts a MainCanvas in a Windows Forms window and drives it. The constructor sets up the buffer
 * and fonts, runs a zero-length frame and lays out the windows. From then on, a timer calls tick,
 * which advances the canvas by the elapsed time, applies its refresh rate, opens a text box when
 * MainCanvas.m_b2IME is 1 and invalidates the window when m_bRepaintReq is set. OnPaint lays out
 * the windows again, has the canvas draw into the bitmap through m_tug.m_g and copies the bitmap
 * to the screen. The key and mouse handlers only set canvas fields, and frame reads them on the
 * next tick.
 */
using System;
using System.Windows.Forms;
using SD = System.Drawing;

internal static class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        Application.EnableVisualStyles();
        Application.Run(new GameWindow(new MainCanvas()));
    }
}

/// <summary>
/// The window that hosts the canvas: it feeds keys, mouse and size to it, runs its frame at
/// getRRate() ms and shows what paint draws on a back buffer.
/// </summary>
internal class GameWindow : System.Windows.Forms.Form
{
    public readonly MainCanvas m_mc;
    private readonly Timer m_timer = new Timer();
    private SD.Bitmap m_buf;
    private uint m_dwLast;

    public GameWindow(MainCanvas mc)
    {
        m_mc = mc;
        Text = "Railway Builder";
        ClientSize = new SD.Size(800, 600);
        KeyPreview = true;
        SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
        m_dwLast = Module1.timeGetTime();
        m_timer.Interval = 16;
        m_timer.Tick += (s, e) => tick();
        // resize must come first so that the canvas size, fonts and back buffer exist before frame
        // and layoutWnd use them.
        resize();
        m_mc.frame(0);
        m_mc.layoutWnd();
        m_timer.Start();
    }

    /// <summary>
    /// One frame: the canvas runs its state for the time passed, then repaints if it asked.
    /// </summary>
    public void tick()
    {
        uint a = Module1.timeGetTime();
        // The uint difference stays correct if the counter wraps, and any gap longer than a second
        // counts as 1000 ms.
        m_mc.frame((int)System.Math.Min(a - m_dwLast, 1000u));
        m_dwLast = a;
        // The interval follows the refresh rate the canvas currently reports, so a change of
        // setting applies from the next tick.
        m_timer.Interval = m_mc.getRRate();
        if (MainCanvas.m_b2IME == 1)
        {
            // Timer ticks keep arriving while the modal dialog runs. Moving the flag to 2 first
            // means the next tick does not open a second dialog.
            MainCanvas.m_b2IME = 2;
            askText();
        }
        if (m_mc.m_bRepaintReq)
        {
            m_mc.m_bRepaintReq = false;
            Invalidate();
        }
    }

    /// <summary>
    /// The text input the game asked for: its result goes to processIMEEvent.
    /// </summary>
    private unsafe void askText()
    {
        using var a = new System.Windows.Forms.Form { Text = "Input", ClientSize = new SD.Size(300, 60), StartPosition = FormStartPosition.CenterParent };
        var b = new TextBox { Text = MainCanvas.m_sIME.m_s, Dock = DockStyle.Top };
        var c = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        a.Controls.Add(b);
        a.Controls.Add(c);
        a.AcceptButton = c;
        a.ShowDialog(this);
        Focus();
        // The dialog took the key events while it was open, so the held and latched key bits are
        // cleared.
        m_mc.m_iKeypad = m_mc.m_iKeyLatch = 0;
        // The dialog's result is not checked, so closing the dialog also passes the box's text.
        // The "\0" ends the bytes with a zero, and the pointer is pinned only inside fixed, so
        // processIMEEvent must not keep it.
        sbyte[] d = new J_String(b.Text + "\0").getBytes();
        fixed (sbyte* f = d)
        {
            m_mc.processIMEEvent(f);
        }
        m_mc.repaint();
    }

    private void resize()
    {
        m_mc.m_iWidth = ClientSize.Width;
        m_mc.m_iHeight = ClientSize.Height;
        // The buffer and block size are rebuilt only when initFont returns nonzero.
        if (m_mc.initFont() != 0)
        {
            m_buf?.Dispose();
            m_buf = new SD.Bitmap(ClientSize.Width, ClientSize.Height);
            // Every drawing call of the canvas goes to this Graphics on the bitmap, and OnPaint
            // copies the bitmap to the screen.
            m_mc.m_tug.m_g = new Graphics(SD.Graphics.FromImage(m_buf));
            m_mc.renewBlockSize(0);
            m_mc.repaint();
        }
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        // OnResize can run during base construction before m_mc is set, and a minimized window has
        // a client width of 0.
        if (m_mc != null && ClientSize.Width > 0)
        {
            resize();
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        if (m_buf == null)
        {
            return;
        }
        m_mc.layoutWnd();
        m_mc.paint(m_mc.m_tug.m_g);
        e.Graphics.DrawImageUnscaled(m_buf, 0, 0);
    }

    /// <summary>
    /// The key of the canvas for a window key: 0..3 arrows, 4 select, 5 cancel, 6 '*',
    /// 7 and 8 soft keys, 9..18 digits; -1 for others.
    /// </summary>
    public static int getKeyIndex(Keys k)
    {
        // keyData includes modifier bits, so Shift+Up and similar combinations fall to -1. Both
        // rows of digits map the same way: D3 gives 12 and NumPad7 gives 16.
        int a = k switch
        {
            Keys.Up => 0,
            Keys.Down => 1,
            Keys.Left => 2,
            Keys.Right => 3,
            Keys.Enter or Keys.Space => 4,
            Keys.Escape or Keys.Back => 5,
            Keys.Multiply => 6,
            Keys.F1 => 7,
            Keys.F2 => 8,
            >= Keys.D0 and <= Keys.D9 => 9 + (k - Keys.D0),
            >= Keys.NumPad0 and <= Keys.NumPad9 => 9 + (k - Keys.NumPad0),
            _ => -1,
        };
        return a;
    }

    /// <summary>
    /// Every key down comes here, arrows and Enter too, before the window uses them.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Shift+8 counts as '*' as well.
        int a = keyData == (Keys.Shift | Keys.D8) ? 6 : getKeyIndex(keyData);
        if (a >= 0)
        {
            m_mc.m_iKeypad |= MainCanvas.m_iaKA[a];
            m_mc.m_iKeyLatch |= MainCanvas.m_iaKA[a];
        }
        // m_iKeypad holds the keys that are down, and m_iKeyLatch collects presses until the
        // canvas clears it. Returning true marks the key as handled, so arrows and Enter never
        // move focus in the form.
        return a >= 0 || base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        int a = getKeyIndex(e.KeyCode);
        if (a >= 0)
        {
            // Key up clears only the held bit, so a short press stays in m_iKeyLatch.
            m_mc.m_iKeypad &= ~MainCanvas.m_iaKA[a];
        }
        if (e.KeyCode == Keys.D8)
        {
            // Releasing 8 clears '*', because Shift may be released first and the key code would
            // then no longer match Shift+8.
            m_mc.m_iKeypad &= ~MainCanvas.m_iaKA[6];
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        m_mc.m_iMouseY = e.Y;
        m_mc.m_iMouseX = e.X;
        m_mc.m_bMouseMove = 1;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        OnMouseMove(e);
        if (e.Button == MouseButtons.Left)
        {
            m_mc.m_iMouseL = 1;
            m_mc.m_iMouseLY = e.Y;
            m_mc.m_iMouseLX = e.X;
            // The cursor position at the moment of the press is kept as the base that a drag is
            // measured from.
            m_mc.m_iMouseLRCY = m_mc.m_swa[5];
            m_mc.m_iMouseLRCX = m_mc.m_swa[6];
            m_mc.m_bMouseClick = 0;
            m_mc.m_bCursorMap = 1;
        }
        else if (e.Button == MouseButtons.Right)
        {
            m_mc.m_iMouseR = 1;
        }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        m_mc.m_iMouseY = e.Y;
        m_mc.m_iMouseX = e.X;
        if (e.Button == MouseButtons.Left)
        {
            m_mc.m_iMouseL = -1;
        }
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
        // Each notch of 120 counts as one step. A delta smaller than 120 counts as 0.
        m_mc.m_iMouseWheel += e.Delta / 120;
    }
}
