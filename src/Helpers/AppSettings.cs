using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Overload2020.Helpers
{
	/// <summary> Provides Set/Get and Load/Save funcionality for application configuration settings </summary>
	static class AppSettings
	{
		static string _name = "Overload2020";
		/// <summary>
		/// Only keys listed here are loaded and saved, with these types. Set accepts other keys,
		/// but they live in memory only.
		/// </summary>
		static Dictionary<string, Type> _variables;
		static Dictionary<string, object> _appSettings = new Dictionary<string, object>();

		static AppSettings()
		{
			_variables = new Dictionary<string, Type>();
			_variables.Add("BoardX", typeof(int));
			_variables.Add("BoardY", typeof(int));
			_variables.Add("FrameStyle", typeof(string));
			_variables.Add("BoardStyle", typeof(string));
			_variables.Add("ExplosionStyle", typeof(string));
			_variables.Add("ExplosionSound", typeof(string));
			_variables.Add("GemSet", typeof(string));
			_variables.Add("MaxCornerCharge", typeof(int));
			_variables.Add("MaxBorderCharge", typeof(int));
			_variables.Add("MaxCentreCharge", typeof(int));
			_variables.Add("CountdownSeconds", typeof(int));
			_variables.Add("Players", typeof(List<string>));
			_variables.Add("Sound", typeof(bool));
			_variables.Add("BattleMode", typeof(bool));

			// Defaults come first, the file then overrides them, and saving writes the file back
			// with every listed key, including defaults the file lacked.
			SetDefaults();
			Load();
			Save();

		} // AppSettings.static ctor


		/// <summary>Default Settings</summary>
		public static void SetDefaults()
		{
			Set("BoardX", 6);
			Set("BoardY", 6);
			Set("FrameStyle", "WoodDark.jpg");
			Set("BoardStyle", "MarbleGreen.jpg");
			Set("ExplosionStyle", "Particles.gif");
			Set("ExplosionSound", "Fireball.mp3");
			Set("GemSet", "classic");
			Set("MaxCornerCharge", 1);
			Set("MaxBorderCharge", 2);
			Set("MaxCentreCharge", 3);
			Set("CountdownSeconds", 0);
			Set("Players", new List<string>{ "Human|Human", "Classic AI|Classic" });
			Set("Sound", true);
			Set("BattleMode", false);

		} // AppSettings.SetDefaults


		/// <summary>Sets an AppSettings with value</summary>
		/// <param name="name">Variable name</param>
		/// <param name="value">Variable value</param>
		public static void Set(string name, object value)
		{ 
			_appSettings[name] = value;
		} // AppSettings.Set value:object
		

		/// <summary>Gets a strongly typed AppSetting</summary>
		/// <param name="name">Variable name</param>
		/// <typeparam name="T">Expicit type parameter</typeparam>
		/// <returns>The value of the given AppSetting</returns>
		public static T Get<T>(string name)
		{
			// Throws for a missing key. Unboxing also requires the exact stored type, so an int
			// stored value cannot be read as long.
			return (T) _appSettings[name];
		} // AppSettings.Get value
		

		/// <summary>Gets an AppSetting as string</summary>
		/// <param name="name">Variable name</param>
		/// <returns>String equivalent of the value of the given AppSetting, null if not found</returns>
		public static string Get(string name)
		{
			// Throws InvalidCastException if the stored value is not a string.
			return _appSettings.ContainsKey(name) ? Get<string>(name) : null;
		} // AppSettings.Get value:string
		

		/// <summary>Gets an AppSetting as int</summary>
		/// <param name="name">Variable name</param>
		/// <returns>Int equivalent of the value of the given AppSetting, 0 if not found</returns>
		public static int iGet(string name)
		{
			return _appSettings.ContainsKey(name) ? Get<int>(name) : 0;
		} // AppSettings.Get value:int
		

		/// <summary>Gets an AppSetting as bool</summary>
		/// <param name="name">Variable name</param>
		/// <returns>Bool equivalent of the value of the given AppSetting, false if not found</returns>
		public static bool bGet(string name)
		{
			return _appSettings.ContainsKey(name) ? Get<bool>(name) : false;
		} // AppSettings.Get value:bool

		/// <summary>
		/// Runtime flags only; they are not in _variables and never persist.
		/// </summary>
		public static bool Paused;
		public static bool Reset;


		/// <summary>Load settings from default settings file</summary>
		public static bool Load()
		{
			return Load(GetPath());
		} // AppSettings.Load void:

		/// <summary>Load settings from settings file</summary>
		public static bool Load(string path)
		{
			// With no file the current values stay and false is returned.
			if (!File.Exists(path))
				return false;

			var doc = new XmlDocument();
			doc.Load(path);

			var root = doc.SelectSingleNode("settings");
			foreach (var key in _variables.Keys)
			{
				var value = DeSerialise(key, root);
				// Keys missing from the file keep their current value.
				if (value != null)
					Set(key, value);

			}
			return true;
		} // AppSettings.Load passString:


		/// <summary>Save settings to settings file</summary>
		public static void Save()
		{
			Save(GetPath());

		} // AppSettings.Save void:

		/// <summary>Save settings to settings file</summary>
		public static void Save(string path)
		{
			var doc = new XmlDocument();
			var root = doc.CreateElement("settings");
			doc.AppendChild(root);
			foreach (var key in _variables.Keys)
			{
				Serialise(key, root);
			}
			doc.Save(path);

		} // AppSettings.Save passString:

		private static void Serialise(string name, XmlNode parent)
		{
			var value = _appSettings[name];
			var type = _variables[name];
			var node = parent.OwnerDocument.CreateElement(name);
			parent.AppendChild(node);

			// Switches on the runtime type name. A new setting type needs a case here and in
			// DeSerialise.
			switch (type.ToString())
			{
				case "System.Collections.Generic.List`1[System.String]":
					{
						var list = (List<string>)value;
						foreach (var item in list)
						{
							// Each item becomes a child element named like the list, for example
							// <Players><Players>Human|Human</Players></Players>.
							var entry = parent.OwnerDocument.CreateElement(name);
							node.AppendChild(entry);
							entry.InnerText = item;
						}
						break;
					}
				default:
					// A bool is written as "True" or "False", which Boolean.Parse reads back.
					node.InnerText = value.ToString();
					break;
			}
		} // Serialise(

		private static object DeSerialise(string name, XmlNode parent)
		{
			var node = parent.SelectSingleNode(name);
			if (node == null)
				return null;

			var type = _variables[name];
			switch (type.ToString())
			{
				case "System.Boolean":
					// Malformed text throws FormatException, which propagates out of Load.
					return Boolean.Parse(node.InnerText);
				case "System.Int32":
					return int.Parse(node.InnerText);
				case "System.Collections.Generic.List`1[System.String]":
					{
						var list = new List<string>();
						foreach (XmlNode item in node.ChildNodes)
						{
							list.Add(item.InnerText);
						}
						return list;
					}
				default:
					// Strings, and any type without a case, come back as raw text.
					return node.InnerText;
			}
		} // DeSerialise(

		/// <summary>Gets the path of the default settings file</summary>
		private static string GetPath()
		{
			// Resolves to the LocalApplicationData folder plus "Overload2020", created on demand.
			var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _name);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			return Path.Combine(path, "settings.xml");
		}


	} // static AppSettings


}
