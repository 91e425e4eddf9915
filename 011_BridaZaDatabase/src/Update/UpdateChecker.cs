/*
 * Compares the database's stored version with the version the application requires, through the
 * injected database functions, and sorts the result into a CanUpdateAnswers value. CanUpdate
 * reduces that value to yes or no.
 */
using BridaZa.Stuff.Database;

namespace BridaZa.Database.Update
{
	public class UpdateChecker
	{
		public IDatabaseFunctions DatabaseFunctions { get; }
		public UpdateChecker(IDatabaseFunctions dbfun)
		{
			DatabaseFunctions = dbfun;
		}
		public bool NeedReaction()
		{
			int dbVersion = DatabaseFunctions.GetDatabaseVersion(), appVersion = DatabaseFunctions.GetAppRequireVersion();
			return dbVersion != appVersion;
		}
		//Общий метод для получения выводов о содержимом.
		public CanUpdateAnswers CanUpdateQuestion()
		{
			int dbVersion = DatabaseFunctions.GetDatabaseVersion(), appVersion = DatabaseFunctions.GetAppRequireVersion();
			if (appVersion == dbVersion) return CanUpdateAnswers.NO_DBVER_EQUAL_APPVER;
			if (appVersion < dbVersion) return CanUpdateAnswers.NO_DBVER_GREATER_APPVER;
			// Only version 1 falls in this range. After the two checks above, it is refused even
			// though it is older than the application's version.
			if (dbVersion > 0 && 2 > dbVersion) return CanUpdateAnswers.NO_DBVER_NOT_ALLOW;
			bool isEmpty = DatabaseFunctions.IsDatabaseEmpty();
			if (dbVersion == 0 && !isEmpty) return CanUpdateAnswers.NO_DB_NOT_EMPTY;
			if (dbVersion == 0 && isEmpty) return CanUpdateAnswers.YES_DB_EMPTY;
			return CanUpdateAnswers.YES_DBVER_ALLOW;
		}
		public bool CanUpdate()
		{
			string answer = CanUpdateQuestion().ToString();
			// The match is by member name. An answer counts as yes only when CanUpdateAnswersYes
			// declares a member with the same name.
			return System.Enum.IsDefined(typeof(CanUpdateAnswersYes), answer);
		}
	}
}
