/*
 * Update step that fills short_name for the rows of dict_employee_team. Rows with an empty or NULL
 * name are deleted. Every other row gets a four-character short name that is unique within this
 * run, and all changes are saved in one SaveDataToDB call. _usedShortName only tracks names
 * generated by this instance, not values already in the database.
 */
using DalbeBex.Controls.ProgressBar;
using DalbeBex.Common.Extensions;
using BridaZa.Stuff.Providers.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BridaZa.Database.Update.ExtensiveUpdateFunctions
{
    internal class UpdateFrom94To95 : Primitive.UpdateFunction
    {
        Random _random = new Random();
        List<string> _usedShortName = new List<string>();
        public UpdateFrom94To95(ProgressBarModelView progressBarModelView, IConnectionParameters cp) 
            : base(progressBarModelView, cp) { }

        public override void Update()
        {
            DataTable loaded = LoadDataFromDB($"SELECT * FROM dict_employee_team");

            foreach(DataRow row in loaded.Rows)
            {
                // A DBNull name casts to null through "as string", so those rows are deleted as
                // well.
                if(string.IsNullOrEmpty(row["name"] as string))
                {
                    row.Delete();
                }
                else
                {
                    row["short_name"] = CreateShortName(row["name"] as string);
                }
            }

            SaveDataToDB(loaded);
        }

        private string CreateShortName(string v)
        {
            string result = string.Empty;
            if (!string.IsNullOrWhiteSpace(v))
            {
                result = v.GenerateShortName(4);
            }

            // If GenerateShortName returns an empty or already-used name, it is replaced with four
            // random digits until an unused one appears. Next(48, 58) yields the character codes
            // of '0' to '9', so a result looks like "4071".
            while (_usedShortName.Contains(result) || string.IsNullOrWhiteSpace(result)) 
            {
                result = string.Empty;
                for (int i = 0; i < 4; i++)
                {
                    result += ((char)_random.Next(48, 58)).ToString();
                }
            }

            _usedShortName.Add(result);
            return result;
        }
    }
}
