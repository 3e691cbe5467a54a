<%@ WebHandler Language="C#" Class="ValidateCode" %>
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.SessionState;

public class ValidateCode : IHttpHandler, IRequiresSessionState
{
    public bool IsReusable
    {
        get { return false; }
    }

    public void ProcessRequest(HttpContext context)
    {
        string code = new Random().Next(10000).ToString("0000");
        context.Session["ValidateCode"] = code;
        using (Bitmap image = new Bitmap(100, 40))
        using (Graphics g = Graphics.FromImage(image))
        using (Font font = new Font(FontFamily.GenericSansSerif, 20))
        using (MemoryStream ms = new MemoryStream())
        {
            g.Clear(Color.White);
            g.DrawString(code, font, Brushes.Black, 10, 4);
            image.Save(ms, ImageFormat.Png);
            context.Response.ContentType = "image/png";
            context.Response.BinaryWrite(ms.ToArray());
        }
    }
}
