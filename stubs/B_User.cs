// Stand-in for the site's user module (EvreTix.BLL.B_User): users are kept in the UserInfo table, and the
// signed-in user's ID in the session, where the sign-in stand-in stubs/User/Login.aspx puts it.
using System.Data;
using System.Web;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public class B_User
    {
        public bool CheckLogin()
        {
            return GetLogin().UserID > 0;
        }

        public M_UserInfo GetLogin()
        {
            return SeachByID(DataConverter.CLng(HttpContext.Current.Session["UserID"]));
        }

        public M_UserInfo SeachByID(int UserID)
        {
            DataTable dt = DBHelper.ExecuteTable("select * from UserInfo where UserID=@p0", UserID);
            M_UserInfo model = new M_UserInfo();
            model.UserName = "";
            if (dt.Rows.Count > 0)
            {
                model.UserID = UserID;
                model.UserName = dt.Rows[0]["UserName"].ToString();
            }
            return model;
        }

        public void Login(string UserName)
        {
            DBHelper.ExecuteNonQuery("insert or ignore into UserInfo (UserName) values (@p0)", UserName);
            HttpContext.Current.Session["UserID"] = DBHelper.ExecuteTable("select UserID from UserInfo where UserName=@p0", UserName).Rows[0][0];
        }
    }
}
