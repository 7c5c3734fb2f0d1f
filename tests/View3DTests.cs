/*
 * Checks the 3D view that key 8 switches on and off through m_sba[6]. Cursor keys move the view
 * position m_sdwa[12], and paint shows green low in the picture and blue near the top. The rail
 * cursor lands on tile corners, and the ground textures match the map colours tile by tile.
 */
using SD = System.Drawing;
using Xunit;

public class View3DTests
{
    [Fact]
    public void SoftKey2ShowsThe3DViewThatTheCursorKeysMove()
    {
        var a = Play.newGame();
        a.setMapTyp(129, 128, 32);
        Rail.add(12800, 12700, 12800, 13100);
        Play.key(a, 8);
        Assert.Equal(1, a.m_sba[6]);
        int y = a.m_sdwa[12];
        Play.key(a, 0);
        Assert.True(a.m_sdwa[12] > y);
        using var b = new SD.Bitmap(640, 480);
        using (var c = SD.Graphics.FromImage(b))
        {
            a.paint(new Graphics(c));
        }
        SD.Color d = b.GetPixel(200, 300), f = b.GetPixel(356, 40);
        Assert.True(d.G > d.R && d.G > d.B && f.B > f.G && f.B > f.R);
        Play.key(a, 8);
        Assert.Equal(0, a.m_sba[6]);
    }

    [Fact]
    public void RailCursorIn3DLandsOnTheTileCornerInRailUnits()
    {
        var a = Play.newGame();
        Play.key(a, 8);
        Play.key(a, 10);
        Play.key(a, 4);
        // Holds the key code m_iaKA[0] for a single frame, then releases it.
        a.m_iKeypad = MainCanvas.m_iaKA[0];
        a.frame(1000);
        a.m_iKeypad = 0;
        // The cursor row is m_sdwa[12] / 2000, and the rail cursor is the tile times 100, its
        // corner, so tile 128 gives 12800.
        Assert.Equal(a.m_sdwa[12] / 2000, a.m_swa[1]);
        Assert.Equal(a.m_swa[1] * 100, a.m_swa[3]);
        Assert.Equal(a.m_swa[2] * 100, a.m_swa[4]);
    }

    [Fact]
    public void ANewGamesGroundIn3DMatchesItsMapOnEveryTile()
    {
        var a = Play.newGame();
        for (int b = 0; b < 65536; b++)
            Assert.Equal(MainCanvas.getTileColor(a.m_sbaMapTyp[b]), a.m_praGround[b / 2048 * 32 + b % 256 / 8].getColorArray()[b / 256 % 8 * 8 + b % 8]);
    }
}
