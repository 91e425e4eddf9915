/*
 * Fixed integer codes 1 to 9 for actions such as create, preview, edit, save, delete, print,
 * export and show list.
 */
namespace BridaZa.Stuff.Services.Activity
{
    public static class ActivityAction
    {
        public const int Create = 1;
        public const int Preview = 2;
        public const int Edit = 3;
        public const int Save = 4;
        public const int Delete = 5;
        public const int AutoSave = 6;
        public const int Print = 7;
        public const int Export = 8;
        public const int ShowList = 9;
    }
}
