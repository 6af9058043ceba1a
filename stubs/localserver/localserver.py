#!/usr/bin/env python3
"""Stands in for the local transaction server that cyredex's EasyIntegrator talks to.

Framing, each way over TLS on TCP: one UTF-8 XML document followed by one 0x00 byte.
The client sends one request; the server sends one answer and closes the connection.

Request: <Document Command="Register|GetFee|<transaction type>" ServerID=".."><Params .../></Document>
Answers:
  Register     <Document Result="1"/> for a known ServerID (--server-id), Result="0" otherwise.
  GetFee       <Document><Params AMOUNT_CREDIT_FEE=".." AMOUNT_DEBIT_FEE="0.00"/></Document>
               (debit is never surcharged, so its fee is 0).
  transaction  <Document><Params ACCOUNT_DATA_TRUNCATED=.. RESULT_STATUS="0|1" ...><License .../></Params>
               [<Fees><Params .../></Fees>]</Document>; the Fees part only when a fee was charged.

Usage: localserver.py --port 9010[:LicenseName] [--port 9011:Other] [--server-id ID ...]
                      [--issuer "MivoNo Server"] [--silent-port 9012] [--fee 3.0]
                      [--certificate-out FILE]
A fresh self-signed certificate (issuer = subject, common name --issuer) is made at start-up
with the openssl command. It prints "ready" once every port listens.
"""
import argparse
import datetime
import re
import socketserver
import ssl
import subprocess
import sys
import tempfile
import threading
import xml.etree.ElementTree as ET
from decimal import Decimal, ROUND_HALF_UP

FEE_FEASIBLE = {"CreditSale", "CreditReturn", "CreditForce", "CloseBatch", "Void"}
PIN_REQUIRED = {"DebitSale", "DebitReturn"}
BY_REFERENCE = {"Void", "CreditVoid", "CreditVoidSale", "CreditVoidReturn", "CreditVoidForce", "CreditAddTip"}

lock = threading.Lock()
state = {"next_ref": 1000, "batch_id": 1, "batch_items": 0}
issued = {}  # REQUEST_ID -> dict(amount, pan, name, fee, voided)


def money(value):
    return str(Decimal(str(value)).quantize(Decimal("0.01"), ROUND_HALF_UP))


def number(text):
    try:
        return float(text)
    except (TypeError, ValueError):
        return 0.0


def luhn_ok(pan):
    if not re.fullmatch(r"\d{12,19}", pan):
        return False
    total = 0
    for i, d in enumerate(reversed(pan)):
        d = int(d) * (2 if i % 2 else 1)
        total += d - 9 if d > 9 else d
    return total % 10 == 0


def card_type(pan):
    if pan.startswith("4"):
        return "VI"
    if pan[:2] in ("34", "37"):
        return "AX"
    if "51" <= pan[:2] <= "55" or "2221" <= pan[:4] <= "2720":
        return "MC"
    if pan.startswith(("6011", "65")) or "644" <= pan[:3] <= "649":
        return "DS"
    return ""


def card_from(params):
    """(pan, yymm, name) from keyed AccountData + AccountExpDate (MMYY) or from track data."""
    data = params.get("AccountData", "").strip()
    t1 = re.search(r"%B(\d+)\^([^^]*)\^(\d{4})", data)
    t2 = re.search(r";(\d+)=(\d{4})", data)
    if t1 or t2:
        pan, yymm = (t2.group(1), t2.group(2)) if t2 else (t1.group(1), t1.group(3))
        name = t1.group(2).strip() if t1 else ""
        if "/" in name:
            last, first = name.split("/", 1)
            name = (first.strip() + " " + last.strip()).strip()
        return pan, yymm, name
    exp = params.get("AccountExpDate", "").strip()
    return data, exp[2:4] + exp[0:2] if len(exp) == 4 else "", params.get("BillingName", "")


def expired(yymm):
    today = datetime.date.today()
    return (2000 + int(yymm[:2]), int(yymm[2:])) < (today.year, today.month)


def new_ref():
    state["next_ref"] += 1
    return "C%d" % state["next_ref"]


def approval_number():
    return "%06d" % (state["next_ref"] * 7919 % 1000000)


def transaction(command, params, license_name, fee_rate):
    """Decides one transaction from the request; returns the answer's Document element."""
    ref = params.get("UniqueTransRef", "").strip()
    amount = number(params.get("AmountTotal"))
    pan, yymm, name = card_from(params)
    original, decline = None, ""
    if command in BY_REFERENCE or (command == "CreditForce" and ref):
        original = issued.get(ref)
        if original is None:
            decline = "INVALID REFERENCE"
        elif original["voided"]:
            decline = "TRANSACTION ALREADY VOIDED"
        elif command == "CreditAddTip" and number(params.get("AmountTip")) <= 0:
            decline = "INVALID TIP AMOUNT"
        pan, name = (original["pan"], original["name"]) if original else ("", "")
        if original and (command != "CreditForce" or amount <= 0):
            amount = original["amount"] + (number(params.get("AmountTip")) if command == "CreditAddTip" else 0)
    elif command != "CloseBatch":
        if amount <= 0:
            decline = "INVALID AMOUNT"
        elif not luhn_ok(pan):
            decline = "INVALID CARD NUMBER"
        elif not re.fullmatch(r"\d\d(0[1-9]|1[0-2])", yymm):
            decline = "INVALID EXPIRATION DATE"
        elif expired(yymm):
            decline = "EXPIRED CARD"
        elif command in PIN_REQUIRED and not params.get("PinpadBlock", "").strip():
            decline = "PIN REQUIRED"

    state["batch_items"] += 1
    answer = {
        "ACCOUNT_DATA_TRUNCATED": "*" * max(len(pan) - 4, 0) + pan[-4:],
        "ACCOUNT_CARD_TYPE": card_type(pan),
        "AMOUNT_TOTAL": money(amount),
        "REQUEST_ID": new_ref(),
        "APPROVAL_NUMBER": "" if decline else approval_number(),
        "TRANSACTION_CODE": command,
        "RESULT_STATUS": "1" if decline else "0",
        "RESULT_MESSAGE": decline or ("BATCH CLOSED" if command == "CloseBatch" else "APPROVED"),
        "BILLING_NAME": name,
        "BATCH_ID": str(state["batch_id"]),
        "BATCH_NUMBER": str(state["batch_items"]),
        "AVS_RESPONSE_CODE": {(True, True): "Y", (False, True): "Z", (True, False): "A"}.get(
            (bool(params.get("BillingStreetAddress")), bool(params.get("BillingZip"))), ""),
        "CVV_RESPONSE_CODE": "" if not params.get("CVVNumber") else
            "M" if re.fullmatch(r"\d{4}" if card_type(pan) == "AX" else r"\d{3}", params["CVVNumber"]) else "N",
    }
    fee = 0.0
    if not decline:
        if params.get("UseFees") == "1" and command in FEE_FEASIBLE:  # a Void gives back the original's fee
            fee = original["fee"] if original else float(money(amount * fee_rate / 100))
            answer["AMOUNT_FEE"] = money(fee)
        if command == "CreditAddTip":  # the tip joins the original: either reference voids both
            original["amount"] = amount
            issued[answer["REQUEST_ID"]] = original
        elif command in BY_REFERENCE:
            original["voided"] = True
        else:
            issued[answer["REQUEST_ID"]] = dict(amount=amount, pan=pan, name=name, fee=fee, voided=False)
        if command == "CloseBatch":
            state["batch_id"] += 1
            state["batch_items"] = 0

    doc = ET.Element("Document")
    license = {"LicenseName": license_name, "StoreName": license_name + " Store",
               "MerchantNumber": "%012d" % sum(map(ord, license_name)), "StoreAddress": "1 Main Street",
               "City": "Springfield, IL 62701", "StorePhone": "555-0100", "Footer1": "Thank you"}
    ET.SubElement(ET.SubElement(doc, "Params", answer), "License", license)
    if fee > 0:
        fee_answer = dict(answer, AMOUNT_TOTAL=money(fee), AMOUNT_FEE=money(fee), REQUEST_ID=new_ref(),
                          APPROVAL_NUMBER=approval_number())
        ET.SubElement(ET.SubElement(ET.SubElement(doc, "Fees"), "Params", fee_answer), "License", license)
        issued[fee_answer["REQUEST_ID"]] = dict(amount=fee, pan=pan, name=name, fee=0.0, voided=False)
    return doc


def answer(request, license_name, known_ids, fee_rate):
    root = ET.fromstring(request)
    command = root.get("Command", "")
    params = dict(root.find("Params").attrib) if root.find("Params") is not None else {}
    if command == "Register":
        server_id = root.get("ServerID") or params.get("ServerID", "")
        return ET.Element("Document", Result="1" if server_id in known_ids else "0")
    if command == "GetFee":
        doc = ET.Element("Document")
        amount = number(params.get("AmountTotal"))
        ET.SubElement(doc, "Params", AMOUNT_CREDIT_FEE=money(amount * fee_rate / 100), AMOUNT_DEBIT_FEE="0.00")
        return doc
    with lock:
        return transaction(command, params, license_name, fee_rate)


def read_message(conn):
    data = b""
    while not data.endswith(b"\0"):
        chunk = conn.recv(4096)
        if not chunk:
            break
        data += chunk
    return data.rstrip(b"\0").decode("utf-8")


def make_context(issuer, certificate_out):
    with tempfile.TemporaryDirectory() as tmp:
        subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "365",
                        "-keyout", tmp + "/key.pem", "-out", tmp + "/cert.pem",
                        "-subj", "/CN=%s/OU=Local Server/O=MivoNo/L=Springfield/ST=IL/C=US" % issuer],
                       check=True, capture_output=True)
        ctx = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
        ctx.load_cert_chain(tmp + "/cert.pem", tmp + "/key.pem")
        if certificate_out:  # the DER certificate as hex, as a point of sale may hold it
            with open(tmp + "/cert.pem") as pem, open(certificate_out, "w") as out:
                out.write(ssl.PEM_cert_to_DER_cert(pem.read()).hex())
    return ctx


def serve(port, license_name, ctx, args, silent):
    class Handler(socketserver.BaseRequestHandler):
        def handle(self):
            try:
                with ctx.wrap_socket(self.request, server_side=True) as conn:
                    request = read_message(conn)
                    if silent:
                        while conn.recv(4096):  # never answers; waits for the client to give up
                            pass
                        return
                    doc = answer(request, license_name, args.server_id, args.fee)
                    conn.sendall(ET.tostring(doc, encoding="unicode").encode("utf-8") + b"\0")
            except (ssl.SSLError, OSError, ET.ParseError) as e:
                print("localserver %d: %s" % (port, e), file=sys.stderr, flush=True)

    socketserver.ThreadingTCPServer.allow_reuse_address = True
    server = socketserver.ThreadingTCPServer(("127.0.0.1", port), Handler)
    server.daemon_threads = True
    threading.Thread(target=server.serve_forever, daemon=True).start()


def main():
    parser = argparse.ArgumentParser(description="Local transaction server stand-in.")
    parser.add_argument("--port", action="append", default=[], help="P[:LicenseName], repeatable")
    parser.add_argument("--server-id", action="append", default=[], help="a known ServerID, repeatable")
    parser.add_argument("--issuer", default="MivoNo Server", help="certificate issuer common name")
    parser.add_argument("--silent-port", type=int, action="append", default=[],
                        help="accepts TLS, reads, never answers")
    parser.add_argument("--fee", type=float, default=3.0, help="credit fee rate in percent")
    parser.add_argument("--certificate-out", help="file to write the server certificate to, as hex")
    args = parser.parse_args()
    ctx = make_context(args.issuer, args.certificate_out)
    for spec in args.port:
        port, _, name = spec.partition(":")
        serve(int(port), name or "License " + port, ctx, args, False)
    for port in args.silent_port:
        serve(port, "", ctx, args, True)
    print("ready", flush=True)
    threading.Event().wait()


if __name__ == "__main__":
    try:
        main()
    except KeyboardInterrupt:
        pass
