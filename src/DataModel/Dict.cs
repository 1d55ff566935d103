/*
 * Dictionary entries with a numeric id and a name, filled from data reader columns. Static helpers
 * find an entry by id in a list, or map between ids and combo box positions.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Windows.Forms;

using Staff;
using Sql;

namespace DataModel
{
	public class DictItem : IdObject<DictItem>
	{
		private string name_ = "";

		public string Name
		{
			get { return name_; }
			set { name_ = value; }
		}

		/// <summary>
		/// Linear search that returns the first item with a matching id, or null when there is
		/// none.
		/// </summary>
		public static DictItem FindItem(uint id, List_t list)
		{
			foreach (DictItem li in list)
			{
				if (li.Id == id)
				{
					return li;
				}
			}

			return null;
		}

		/// <summary>
		/// Gives an empty string instead of null when the id is not found.
		/// </summary>
		public static string FindName(uint id, List_t list)
		{
			DictItem di = FindItem(id, list);
			return di == null ? "" : di.Name;
		}

		/// <summary>
		/// Every entry counts toward the index, but only DictItem entries can match. Returns -1
		/// when no item has the id.
		/// </summary>
		public static int IndexOf(uint id, ComboBox cob)
		{
			int index = 0;
			foreach (object o in cob.Items)
			{
				DictItem di = o as DictItem;
				if (di != null && di.Id == id)
				{
					return index;
				}

				index++;
			}

			return -1;
		}

		/// <summary>
		/// Returns 0 when the entry at that index is not a DictItem.
		/// </summary>
		public static uint IdOf(int index, ComboBox cob)
		{
			DictItem di = cob.Items[index] as DictItem;
			if (di != null)
			{
				return di.id_;
			}

			return 0;
		}

		/// <summary>
		/// Builds an item directly from the id and name, without reading a record.
		/// </summary>
		public static DictItem Special(uint id, string name)
		{
			DictItem di = new DictItem();
			di.id_ = id;
			di.name_ = name;
			return di;
		}

		#region IClass Members

		/// <summary>
		/// There are no other members to load, so this always succeeds.
		/// </summary>
		public override bool InitMembers(IDbConnection conn, IDbTransaction tran)
		{
			return true;
		}

		/// <summary>
		/// Any exception while reading is swallowed and reported as false. If the name read fails,
		/// the id may already be set.
		/// </summary>
		public override bool Read(IDataReader r)
		{
			try
			{
				ReadUInt(r, "id", ref id_);
				ReadString(r, "name", ref name_);

				return true;
			}
			catch (Exception)
			{
			}

			return false;
		}

		#endregion
	}

	public class Dict
	{
		private Dictionary<uint, DictItem> items_ = new Dictionary<uint, DictItem>();

		public static Dictionary<uint, string> Transports { get { return null; } }
		public static Dictionary<uint, string> Locations { get { return null; } }
		public static Dictionary<uint, string> Counties { get { return null; } }
		public static Dictionary<uint, string> SexTypes { get { return null; } }
		public static Dictionary<uint, string> Races { get { return null; } }
		public static Dictionary<uint, string> MaritalTypes { get { return null; } }
	}
}
