/*
 * Numeric SMS status codes. Success is zero and every other member is named S plus its own value,
 * so casting an int response code gives the member with that value; an unlisted code still casts,
 * without a name.
 */
namespace valdaRia.Delivery.Domain.Models.SmsMkt;

public enum SmsMktStatusCode
{
    Success = 0,
    S100 = 100,
    S101 = 101,
    S102 = 102,
    S103 = 103,
    S104 = 104,
    S105 = 105,
    S106 = 106,
    S107 = 107,
    S200 = 200,
    S300 = 300,
    S400 = 400,
    S500 = 500,
    S600 = 600,
    S700 = 700,
    S800 = 800,
    S801 = 801,
    S900 = 900,
    S1000 = 1000,
    S1001 = 1001,
    S1002 = 1002,
    S1003 = 1003,
    S1004 = 1004,
    S1005 = 1005,
    S1006 = 1006,
    S1007 = 1007,
    S1008 = 1008,
    S5000 = 5000,
    S9999 = 9999,
}
