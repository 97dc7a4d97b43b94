// Marks a constant as a LocalText key, for the tools that gather text to translate.
[System.AttributeUsage(System.AttributeTargets.Field)]
public class Localizable : System.Attribute {
}
