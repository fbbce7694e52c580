/*
 * Downloads one sheet as CSV when the first instance wakes and turns it into
 * spreadsheetData[column][row], with row 0 holding the headers. It then sets isReady and notifies
 * AppManager. On a download error it only logs, so isReady stays false and AppManager is not told.
 * Numbered GetCell lookups are 1-based and GetCellByIndex is 0-based. Both can find a column by
 * its header text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;


public class GoogleSheets : MonoBehaviour {
	public static GoogleSheets Instance;

	public string sheetId;
	public string sheetName;
	/// <summary>
	/// Column-major: the outer list is columns and each inner list runs down the rows.
	/// </summary>
	public List<List<string>> spreadsheetData;
	public bool isReady;

	void Awake()
	{
		// Later copies destroy themselves, so only the first instance fetches.
		if (Instance) {
			Destroy (gameObject);
		} else {
			Instance = this;
			RetrieveData ();
		}
	}

	void RetrieveData()
	{
		spreadsheetData = new List<List<string>> ();
		StartCoroutine (Fetch ());
	}

	IEnumerator Fetch(){
		string sheetScriptURL = "https://docs.google.com/spreadsheets/d/"+sheetId+"/gviz/tq?tqx=out:csv&sheet="+sheetName;
		WWW www = new WWW (sheetScriptURL);
		// Waits here until the download finishes or fails.
		yield return www;
		if (www.error == null) {
			MakeListFromString (www.text);
		} else {
			print ("Spreadsheet failed: " + www.error);
		}
	}

	void MakeListFromString(string inputString)
	{
		// Trimming the trailing newline keeps an empty last row out of the data.
		string[] splittedString = inputString.TrimEnd ('\n').Split ('\n');
		List<string[]> splittedRows = new List<string[]> ();

		foreach (string s in splittedString) {
			// Only commas outside the quotes around each cell split it.
			string[] splittedColumns = Regex.Split (s, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
			splittedRows.Add (splittedColumns);
		}

		// The header row sets the column count, and extra cells in later rows are dropped.
		int columns = splittedRows [0].Length;
		int rows = splittedString.Length;

		for (int x = 0; x < columns; x++) {
			for (int y = 0; y < rows; y++) {
					if (spreadsheetData.Count <= x) {
						spreadsheetData.Add (new List<string> ());
					}
					// A row with fewer cells than the first reads as empty past its end.
					string checkString = x < splittedRows [y].Length ? RemoveQuotes (splittedRows [y] [x]) : "";
					
					spreadsheetData [x].Add (checkString);
			}
		}
		SpreadsheetDataIsReady ();
	}

	string RemoveQuotes(string input)
	{
		// Strips the first and last character, the quotes wrapped around each cell, so "\"abc\""
		// becomes abc.
		return input.Substring(1,input.Length-2);
	}

	void SpreadsheetDataIsReady()
	{
		isReady = true;
		print ("Spreadsheet Handled. " + spreadsheetData.Count + " Columns and " + spreadsheetData[0].Count + " Rows.");
		AppManager.Instance.SpreadsheetDataIsReady ();
	}

	public List<string> GetColumnNamed(string columnName)
	{
		foreach(List<string> l in spreadsheetData)
		{
			// Matches the header text exactly. With no match it returns null, so lookups by name
			// need a header that exists.
			if (l [0] == columnName) {
				return l;
			}
		}
		return null;
	}

	public string GetCell(string columnName, int rowNumber)
	{
		// Row 1 is the header row here.
		return GetColumnNamed (columnName) [rowNumber-1];
	}

	public string GetCell(int columnNumber, int rowNumber)
	{
		return spreadsheetData[columnNumber-1] [rowNumber-1];
	}

	public string GetCellByIndex(int columnIndex, int rowIndex)
	{
		return spreadsheetData[columnIndex][rowIndex];
	}

	public string GetCellByIndex(string columnName, int rowIndex)
	{
		return GetColumnNamed (columnName) [rowIndex];
	}
}
