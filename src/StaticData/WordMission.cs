/*
 * Runs a word-collection mission that picks one of 20 five-letter words and records which of its
 * letters have been collected. All of the state lives in Define._wordMission: slot 0 holds the
 * word's index, and slots 1 to 5 each hold a flag for one letter position.
 */
namespace StaticData
{
	using UnityEngine;
	using System;
	using GameDefine;

	public class WordMission
	{
		private static WordMission	m_instance;
		
		private string[]			m_word = new string[]{ "BEAST", "FORCE", "POWER", "BLADE", "ALICE", "GREAT", "CHARM", "MIGHT", "TOXIC", "VOICE", "HONEY", "READY", "ROUND", "FIGHT", "STORM", "PUNCH", "MONEY", "GLORY", "WATER", "BREAK" };

		public static WordMission Instance
		{
			get
			{
				if(m_instance==null)
					m_instance = new WordMission();
				return m_instance;
			}
		}

		public void SelectNewWord()
		{
			// Clears slots 0 to 5, then stores a random index; the integer Random.Range excludes
			// its maximum, so the index falls in 0 to 19.
			for (int i=0; i<6; ++i)
			{
				Define._wordMission.SetAt(i, 0);
			}

			Define._wordMission.SetAt(0, UnityEngine.Random.Range( 0 , m_word.Length ) );
		}

		public int GetCurrentWordEnableCount()
		{
			int count 		= 0;
			char[] chars	= Instance.GetCurrentWord().ToCharArray();
			
			for (int i=0; i<chars.Length; ++i) 
			{
				// Counts the letter positions whose flag is above 0.
				if(Define._wordMission.At(i+1)>0)
					count++;
			}
			return count;
		}

		public string GetCurrentWord()
		{
			return m_word[ Define._wordMission.At(0) ];
		}

		public void SetCollectWord(char ch)
		{
			char[] chars	= GetCurrentWord().ToCharArray();
			
			for (int i=0; i<chars.Length; ++i) 
			{
				// Only the first position that matches ch is set. A save follows on every match,
				// even when that flag was already set.
				if(chars[i]==ch)
				{
					Define._wordMission.SetAt(i+1, 1);
					Define.Instance.save_information("Bz", false);
					break;
				}
			}
		}

		public bool isCollectedWord(char ch)
		{
			char[] chars	= GetCurrentWord().ToCharArray();
			for (int i=0; i<chars.Length; ++i) 
			{
				if(chars[i]==ch)
				{
					// The comparison is case-sensitive, and every word is upper case, so
					// lower-case letters never match.
					return Define._wordMission.At(i+1)>=1;
				}
			}
			return false;
		}
	};
};
