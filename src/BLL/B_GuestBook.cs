/*
 * Reads and writes guestbook categories and posts through DBHelper and turns single rows into
 * model objects. Top-level posts have ParentID 0 and replies point at their thread's GID. List
 * queries therefore filter on ParentID=0, while thread queries fetch a GID together with its
 * replies. A lookup that finds no row returns a model with IsNull set, not null.
 */
using System;
using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public static class B_GuestBook
    {
        public static DataTable GetAllCate()
        {
            return DBHelper.ExecuteTable("select * from GuestBookCate order by CateID");
        }

        public static M_GuestBookCate GetCate(int CateID)
        {
            DataTable dt = DBHelper.ExecuteTable("select * from GuestBookCate where CateID=@p0", CateID);
            M_GuestBookCate model = new M_GuestBookCate();
            // IsNull marks a missing category, and CateName and NeedLog stay unset in that case.
            model.IsNull = dt.Rows.Count == 0;
            if (!model.IsNull)
            {
                model.CateName = dt.Rows[0]["CateName"].ToString();
                // CLng gives 0 for a null or non-numeric NeedLog.
                model.NeedLog = DataConverter.CLng(dt.Rows[0]["NeedLog"]);
            }
            return model;
        }

        public static DataTable GetTipsAll()
        {
            // The leading space keeps the clause apart from "ParentID=0" once the two are
            // concatenated.
            return GetCateWhere(" order by GID desc");
        }

        public static DataTable GetAllTips(int CateID)
        {
            return DBHelper.ExecuteTable("select * from GuestBook where ParentID=0 and CateID=@p0 order by GID desc", CateID);
        }

        public static DataTable GetCateWhere(string strWhere)
        {
            return DBHelper.ExecuteTable("select * from GuestBook where ParentID=0" + strWhere);
        }

        public static bool AddTips(M_GuestBook model)
        {
            // GID is left to the database, and true means at least one row was inserted.
            return DBHelper.ExecuteNonQuery("insert into GuestBook (CateID, ParentID, UserID, Title, TContent, GDate, IP) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                model.CateID, model.ParentID, model.UserID, model.Title, model.TContent, model.GDate, model.IP) > 0;
        }

        public static M_GuestBook GetQuest(int GID)
        {
            DataTable dt = DBHelper.ExecuteTable("select * from GuestBook where GID=@p0", GID);
            M_GuestBook model = new M_GuestBook();
            model.IsNull = dt.Rows.Count == 0;
            if (!model.IsNull)
            {
                DataRow dr = dt.Rows[0];
                model.GID = GID;
                model.CateID = DataConverter.CLng(dr["CateID"]);
                model.ParentID = DataConverter.CLng(dr["ParentID"]);
                model.UserID = DataConverter.CLng(dr["UserID"]);
                model.Title = dr["Title"].ToString();
                model.TContent = dr["TContent"].ToString();
                model.GDate = Convert.ToDateTime(dr["GDate"]);
                model.IP = dr["IP"].ToString();
            }
            return model;
        }

        public static DataTable GetTipsList(int GID, int PageSize, int CurrentPage)
        {
            // Fetches a thread's root and its replies in GID order. For example, PageSize 10 and
            // CurrentPage 3 give offset 20, which returns rows 21–30. @p0 is bound once and used
            // twice.
            return DBHelper.ExecuteTable("select * from GuestBook where GID=@p0 or ParentID=@p0 order by GID limit @p1 offset @p2", GID, PageSize, (CurrentPage - 1) * PageSize);
        }

        public static int GetTipsTotal(int GID)
        {
            // Counts the same set of rows that GetTipsList pages over.
            return DataConverter.CLng(DBHelper.ExecuteTable("select count(*) from GuestBook where GID=@p0 or ParentID=@p0", GID).Rows[0][0]);
        }
    }
}
