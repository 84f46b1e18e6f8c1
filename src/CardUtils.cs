/*
 * Extension methods that hide, highlight or unhighlight every card in a list, and that find a card
 * by uid.
 */
using System.Collections.Generic;

public static class CardUtils
{

		public static void UnselectCard(this List<Card> list)
		{
				list.ForEach(delegate(Card obj)
				{
						obj.HideView();
				});
		}

		public static void HighLight(this List<Card> list)
		{
				list.ForEach(delegate(Card obj)
				{
						obj.HighLight();
				});
		}

		public static void RemoveHighLight(this List<Card> list)
		{
				list.ForEach(delegate(Card obj)
				{
						obj.RemoveHighLight();
				});
		}

		public static Card GetWithUID(this List<Card> list, int uid)
		{
				// Returns the first card whose uid matches, or null when none does.
				return list.Find(obj => obj.uid == uid);
		}
}
