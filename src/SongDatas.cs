/*
 * Plain data for a song: each verse holds an id, a speed, a beat string and its first-hand notes,
 * and each note holds a code, a delay and note lists for both hands.
 */
using System.Collections.Generic;
using UnityEngine;

public class VerseOf
{
	public int id;
	public int speed;
	public string baseBeats;
	public List<Note> listFirstHand = new List<Note>();
}

public class SecondHandNote
{
	public string note;
	
	public SecondHandNote(string _note) {
		note = _note;
	}
	
}

public class Note
{
	public string cod;
	public float time_delay_for_firsthand_notes;
	public List<string> listNotesFirstHand = new List<string>();
	public List<SecondHandNote> listSecondNotes = new List<SecondHandNote>();
}
