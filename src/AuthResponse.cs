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
	public string Session = null;
		
	//	Много полезного о контакте
	public Hashtable Details;
		
	//	Идентификатор
	public int Id = 0;
	
	//	Ник
	public string Nickname = null;
		
	//	Адрес
	public string Address = null;

	//	Уровень
	public int Level = 0;

	//	Количество монет
	public int Coins = 0;

	//	Количество кристаллов
	public int Gems = 0;

	//	Токен сессии, под ключом "token"
	public string token = null;

	//	Данные для объединения аккаунтов: блоки "user" и "merge" и флаг "user_created"
	public Hashtable v;

	//	Идентификатор сессии; пустая строка удаляет сохранённый
	public string xid;

	//	Имя, предложенное порталом (Kongregate)
	public string proposedName;

	//	Предложенный сервером ник, когда выбранный занят (код 300)
	public string code;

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
		if (args.Contains("Token"))
		{
			this.Session = (string)args["Token"];
		}
		
		//	Читаем конфиг
		if (args.Contains("Preferences"))
		{
			this.Details = (Hashtable)args["Preferences"];
		}
		
		//	Логин
		if (args.Contains("Login"))
		{
			this.Nickname = (string)args["Login"];
		}
		
		//	Иконка
		if (args.Contains("Icon"))
		{
			this.Address = (string)args["Icon"];
		}
		
		//	Идентификатор
		if (args.Contains("VotingScore"))
		{
			// Id comes from the "VotingScore" key.
			this.Id = (int)args["VotingScore"];
		}
		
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
