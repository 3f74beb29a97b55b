/*
 * Four environments numbered explicitly 0 to 3. PROTOTYPE is the default value.
 */
namespace PeldeLix.API
{
public enum ENVIRONMENT {
    PROTOTYPE = 0,
    LOCAL = 1,
    STAGE = 2,
    PRODUCTION = 3
}

}
