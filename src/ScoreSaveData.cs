using System.Globalization;
using System.IO;
using UnityEngine;

namespace Assets
{
	/// <summary>
	/// The saved best: its score, the velocity it was reached at and whether posting it is pending.
	/// Kept as three lines in score.txt under Application.persistentDataPath; with no file, Load
	/// leaves the fields as they are.
	/// </summary>
	public class ScoreSaveData : MonoBehaviour
	{
		public bool postPending = false;
		public float floatVelocity = 0f;
		public int intScore = 0;

		string FilePath()
		{
			return Path.Combine(Application.persistentDataPath, "score.txt");
		}

		public void Load()
		{
			if (!File.Exists(FilePath()))
				return;

			string[] lines = File.ReadAllLines(FilePath());
			intScore = int.Parse(lines[0], CultureInfo.InvariantCulture);
			floatVelocity = float.Parse(lines[1], CultureInfo.InvariantCulture);
			postPending = bool.Parse(lines[2]);
		}

		public void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath(), new string[] {
				intScore.ToString(CultureInfo.InvariantCulture),
				floatVelocity.ToString(CultureInfo.InvariantCulture),
				postPending.ToString() });
		}
	}
}
