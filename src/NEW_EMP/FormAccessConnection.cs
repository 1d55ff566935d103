/*
 * Loads query results into typed record lists, or into dictionaries keyed by record id.
 * AccessConnection is the base: its LoadList returns false and its Close does nothing.
 * StandartAccessConnection opens a real connection for a path and runs queries on it. LoadDict is
 * built on whichever LoadList is in use.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using CMN;

namespace NEW_EMP
{
	public class AccessConnection
	{
		private String path_;

        public AccessConnection(String path)
        {
            path_ = path;
        }
		public virtual void Close()
		{
		}
		/// <summary>
		/// Fills the list first and copies into result only if loading succeeds, so a failed load
		/// leaves result unchanged. If two records share an Id, the later one wins.
		/// </summary>
		public bool LoadDict<T>(String query, Dictionary<uint, T> result) where T : DBRecord, IIdItem, new()
		{
			List<T> list = new List<T>();
			bool loaded = LoadList(query, list);
			if (loaded)
			{
				foreach (T o in list)
				{
					result[o.Id] = o;
				}
			}
			return loaded;
		}
		public virtual bool LoadList<T>(String query, List<T> result) where T : DBRecord, new()
		{
			return false;
		}
	}


	public class StandartAccessConnection : AccessConnection
	{
		private IDbConnection conn_ = null;

        public StandartAccessConnection(String path) : base(path)
        {
			// The connection is opened in the constructor and stays open until Close.
			conn_ = Global.OpenAcroprintConnection(path);
        }

        public override void Close()
		{
			if (conn_ != null) conn_.Close();
		}
		/// <summary>
		/// Any exception from running the query gives false; the command is disposed either way.
		/// </summary>
		public override bool LoadList<T>(String query, List<T> result)
        {
            IDbCommand cmd = DB.QueryCommand(query, conn_, null);
            bool loaded = true;

            try
			{
				using (IDataReader reader = cmd.ExecuteReader())
					loaded = ReadList(reader, result);
			}
			catch (Exception)
			{
				loaded = false;
			}
			finally
			{
				cmd.Dispose();
			}
			return loaded;
		}

        /// <summary>
        /// Rows whose ReadFields returns false are skipped. If an exception occurs partway through,
        /// the method returns false, but items read before it stay in result.
        /// </summary>
        private static bool ReadList<T>(IDataReader reader, List<T> result) where T : DBRecord, new()
        {
            try {
                for (; reader.Read(); )
                {
                    T item = new T();
                    if (item.ReadFields(reader))
                    {
                        result.Add(item);
                    }
                }
                reader.Close();
                return true;
            } catch (Exception)
            {
            }
			return false;
		}
	}
}
