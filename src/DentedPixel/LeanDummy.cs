/*
 * Declares an empty class with no fields, methods or behaviour.
 */
namespace DentedPixel{
public class LeanDummy{
}
}
