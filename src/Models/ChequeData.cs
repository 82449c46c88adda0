/*
 * Values for one printed cheque, plus flags for crossing and guide boxes.
 */
namespace ChequePrinter.Models;

public record ChequeData(
    string Payee,
    DateTime Date,
    decimal Amount,
    bool Crossed = false,
    bool Guide = false);
