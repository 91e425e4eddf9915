namespace BridaZa.Database.Schemas.Entities
{
    /// <summary>
    /// Values of DictionaryJobTitle.Kind (the dictionary editor's KIND_SPECIALISED,
    /// KIND_ADMINISTRATIVE and KIND_NOT_EDITABLE).
    /// </summary>
    public static class ProfessionKind
    {
        public const int Medical = 0;
        public const int Administrative = 1;
        public const int Undefined = 2;
    }
}
