using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections;

/// <summary>
/// Reads the login reply. Session and profile values go into fields; energy, level, experience and
/// coins go into local prefs.
/// </summary>
public class AuthResponse:PreferencesResponse  
{
	//	Токен
	//	Предоставлять при последующих запросах
	public string token = null;
		
	//	Данные для объединения аккаунтов: блоки "user" и "merge" и флаг "user_created"
	public Hashtable v;

	//	Идентификатор сессии; пустая строка удаляет сохранённый
	public string xid;

	//	Имя, предложенное порталом (Kongregate)
	public string proposedName;

	//	Предложенный сервером ник, когда выбранный занят (код 300)
	public string code;
		
	//	Адрес
	public string Address = null;

	//	Версия
	public int Version = 1;
	
	public AuthResponse():base(){}
	//	Конструктор
	public AuthResponse(Hashtable args):base(args){}
	
	//	Получаем все данные из Hashtable
	public override void FromJson(Hashtable args)
	{
		// Base fields are read first. A key missing here leaves the earlier value unchanged.
		base.FromJson(args);
		
		//	Читаем токен
		if (args.Contains("token"))
		{
			this.token = (string)args["token"];
		}
		
		//	Данные для объединения
		if (args.Contains("v"))
		{
			this.v = (Hashtable)args["v"];
		}
		
		if (args.Contains("xid"))
		{
			this.xid = (string)args["xid"];
		}
		
		if (args.Contains("proposedName"))
		{
			this.proposedName = (string)args["proposedName"];
		}
		
		if (args.Contains("suggest"))
		{
			this.code = (string)args["suggest"];
		}
		
		//	Иконка
		if (args.Contains("Icon"))
		{
			this.Address = (string)args["Icon"];
		}
		
		//	Энергия
		if (args.Contains("Energy"))
		{
			// Each (int) cast unboxes, so the value must be a boxed int. Any other type throws,
			// and then Save is never reached.
			PlayerPrefsExt.SetInt(PrefsStrings.Energy, (int)args["Energy"]);
		}
		
		//	Коэффициент регенерации
		if (args.Contains("EnergyRegenFactor"))
		{
			PlayerPrefsExt.SetInt(PrefsStrings.EnergyRegenRate, (int)args["EnergyRegenFactor"]);
		}

		//	Уровень
		if (args.Contains("Level"))
		{
			PlayerPrefsExt.SetInt(PrefsStrings.Level, (int)args["Level"]);
		}

		//	Опыт
		if (args.Contains("Experience"))
		{
			PlayerPrefsExt.SetInt(PrefsStrings.Experience, (int)args["Experience"]);
		}

		//	Монеты
		if (args.Contains("Coins"))
		{
			PlayerPrefsExt.SetInt(PrefsStrings.Coins, (int)args["Coins"]);
		}

		// Prefs are saved once, even when none of the keys were present.
		PlayerPrefsExt.Save();
	}
}
