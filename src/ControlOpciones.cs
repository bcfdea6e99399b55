/// <summary>
/// The options menu's script; the game only names it in a using directive.
/// </summary>
public class ControlOpciones
{
}
