/*
 * Builds the image in memory, then clears any buffered page output and sends only the PNG bytes
 * with an image content type.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.UI;

public partial class admin_yanzhengma : System.Web.UI.Page
{
    //生成4位验证码，存入Session["text1"]，以图片输出
    protected void Page_Load(object sender, EventArgs e)
    {
        // Next's upper bound is exclusive, so the code is always 1000 to 9999: four digits.
        string text1 = new Random().Next(1000, 10000).ToString();
        Session["text1"] = text1;
        Bitmap image = new Bitmap(56, 24);
        Graphics g = Graphics.FromImage(image);
        g.Clear(Color.White);
        Font font = new Font("DejaVu Sans Mono", 14, FontStyle.Bold, GraphicsUnit.Pixel);
        for (int i = 0; i < text1.Length; i++)
        {
            // Digit i starts at x = 4 + 12i, that is 4, 16, 28 and 40, inside the 56-pixel width.
            g.DrawString(text1.Substring(i, 1), font, Brushes.Black, 4 + 12 * i, 4);
        }
        MemoryStream ms = new MemoryStream();
        image.Save(ms, ImageFormat.Png);
        g.Dispose();
        image.Dispose();
        Response.ClearContent();
        Response.ContentType = "image/png";
        Response.BinaryWrite(ms.ToArray());
    }
}
