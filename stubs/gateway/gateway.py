#!/usr/bin/env python3
"""Stands in for the payment gateway's SOAP service and for the gift card server that cyredex talks to.

Gateway: HTTPS POST /soap/gate/B593160A, SOAP 1.1 RPC/encoded in namespace urn:usaepay, as
cyredex.ralmetia.usaepayService sends it (hosts sandbox/secure/secure2.mivono.example). Every call's
ueSecurityToken must carry SourceKey == --key and PinHash.HashValue == md5(SourceKey + Seed + --pin);
a bad token, an unknown reference or customer comes back as a SOAP fault (its faultstring).
Transactions, batches and customers (each in the account of the source key that made it; copyCustomer
copies one into NewToken's account) are kept in memory; approvals are computed from the request
(Luhn check digit of the keyed number or of the PAN in the track data, expiry MMYY not past,
amount > 0, a known reference, a valid routing number for checks).

Gift server: HTTPS POST /cip_process_card.cgi (hosts www.mivonotestserver/mivonogserver1/
mivonogserver2.example) with the <data> document Customer.processGift builds (action 2 add value,
4 balance, 7 redeem, 11 void of uniquetransref; merchantnumber and password checked against
--gift-merchant and --gift-password). Answers <response><row><balance/><giftcardtransaction/>
<action/><cardnumber/><batch/><request/></row></response>, or on a refusal
<response><error><errormsg/></error><row><balance/></row></response>.

Usage: gateway.py --key K --pin P [--key K2 --pin P2] [--gift-merchant M --gift-password W]
                  [--listen 127.0.0.2 ...] [--port 443] [--cert certs/server.crt --certkey certs/server.key]
Without --listen it listens on every address of HOSTS (setup.sh writes them to /etc/hosts).
Leave an address out to make that host not answer. Prints "ready" once every address listens.
"""
import argparse
import base64
import datetime
import hashlib
import http.server
import os
import re
import ssl
import sys
import threading
import xml.etree.ElementTree as ET
from xml.sax.saxutils import escape

HOSTS = {"secure.mivono.example": "127.0.0.2", "secure2.mivono.example": "127.0.0.3",
         "sandbox.mivono.example": "127.0.0.4", "www.mivonogserver1.example": "127.0.0.5",
         "www.mivonogserver2.example": "127.0.0.6", "www.mivonotestserver.example": "127.0.0.7"}
XSI = "{http://www.w3.org/2001/XMLSchema-instance}"
ENC = "http://schemas.xmlsoap.org/soap/encoding/"
ENVELOPE = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/'
            'soap/envelope/" xmlns:soapenc="%s" xmlns:tns="urn:usaepay" xmlns:xsi="http://www.w3.org/2001/'
            'XMLSchema-instance" xmlns:xsd="http://www.w3.org/2001/XMLSchema"><soap:Body%s>%s</soap:Body>'
            '</soap:Envelope>')
ADDRESS = ("FirstName", "LastName", "Company", "Street", "Street2", "City", "State", "Zip", "Country",
           "Phone", "Email")

lock = threading.Lock()
args = None
state = {"ref": 3000000, "cust": 5000, "method": 100, "batch": 1001, "seq": 1, "gift": 7000}
trans = {}      # RefNum -> dict
customers = {}  # CustNum -> dict
cards = {}      # gift card number -> balance
gifts = {}      # gift transaction number -> dict(card, action, amount, voided)


class Fault(Exception):
    pass


class F32(float):
    """A value the client reads as xsd:float."""


def obj(type_name, **fields):
    return (type_name, fields)


def encode(name, v):
    if v is None:
        return ""
    if isinstance(v, tuple):
        body = "".join(encode(k, x) for k, x in v[1].items())
        return '<%s xsi:type="tns:%s">%s</%s>' % (name, v[0], body, name)
    if isinstance(v, list):
        kind = v[0][0] if v else "PaymentMethod"  # the only arrays answered are payment method lists
        body = "".join(encode("Item", x) for x in v)
        return ('<%s xsi:type="soapenc:Array" soapenc:arrayType="tns:%s[%d]">%s</%s>'
                % (name, kind, len(v), body, name))
    if isinstance(v, bool):
        t, s = "boolean", "true" if v else "false"
    elif isinstance(v, F32):
        t, s = "float", "%.2f" % v
    elif isinstance(v, float):
        t, s = "double", "%.2f" % v
    else:
        t, s = "string", escape(str(v))
    return '<%s xsi:type="xsd:%s">%s</%s>' % (name, t, s, name)


def decode(e, ids):
    if "href" in e.attrib:
        return decode(ids[e.attrib["href"][1:]], ids)
    if e.get(XSI + "nil") in ("true", "1"):
        return None
    if e.tag == "{%s}Array" % ENC or "{%s}arrayType" % ENC in e.attrib:
        return [decode(c, ids) for c in e]
    if len(e):
        return {c.tag.split("}")[-1]: decode(c, ids) for c in e}
    return e.text or ""


def part(d, *path):
    """d[path...] as a dict-tolerant lookup; "" when missing."""
    for k in path:
        d = d.get(k) if isinstance(d, dict) else None
    return "" if d is None else d


def num(s):
    try:
        return float(s)
    except (TypeError, ValueError):
        return 0.0


def luhn_ok(pan):
    if not re.fullmatch(r"\d{12,19}", pan or ""):
        return False
    total = 0
    for i, d in enumerate(reversed(pan)):
        d = int(d) * (2 if i % 2 else 1)
        total += d - 9 if d > 9 else d
    return total % 10 == 0


def routing_ok(r):
    if not re.fullmatch(r"\d{9}", r or ""):
        return False
    w = (3, 7, 1) * 3
    return sum(int(c) * k for c, k in zip(r, w)) % 10 == 0


def card_type(pan):
    for prefix, t in (("4", "V"), ("5", "M"), ("2", "M"), ("34", "A"), ("37", "A"), ("6", "DS")):
        if pan.startswith(prefix):
            return t
    return ""


def mask(s):
    s = s or ""
    return "X" * max(len(s) - 4, 0) + s[-4:]


def card_from(cc):
    """The card of a CreditCardData: keyed number, or the PAN/expiry/name of the track data."""
    pan, exp, holder = part(cc, "CardNumber"), part(cc, "CardExpiration"), ""
    stripe = part(cc, "MagStripe")
    if stripe:
        t2 = re.search(r";(\d{12,19})=(\d{4})", stripe)
        t1 = re.search(r"%B(\d{12,19})\^([^^]*)\^(\d{4})", stripe)
        m = t2 or t1
        if m:
            pan = m.group(1)
            exp = exp or m.group(m.lastindex)[2:] + m.group(m.lastindex)[:2]
        if t1:
            holder = " ".join(reversed(t1.group(2).strip().split("/"))).strip()
    return {"pan": pan, "exp": re.sub(r"\D", "", exp), "type": card_type(pan), "holder": holder,
            "street": part(cc, "AvsStreet"), "zip": part(cc, "AvsZip"), "cvv": part(cc, "CardCode")}


def card_error(card):
    if not luhn_ok(card["pan"]):
        return "Invalid card number."
    exp = card["exp"]
    if not re.fullmatch(r"(0[1-9]|1[0-2])\d\d", exp):
        return "Invalid expiration date."
    today = datetime.date.today()
    if (2000 + int(exp[2:]), int(exp[:2])) < (today.year, today.month):
        return "Card expired."
    return ""


def check_from(ck):
    return {"account": part(ck, "Account"), "routing": part(ck, "Routing"),
            "type": part(ck, "AccountType") or "Checking"}


def check_error(check):
    if not routing_ok(check["routing"]):
        return "Invalid routing number."
    if not re.fullmatch(r"\d{4,17}", check["account"]):
        return "Invalid account number."
    return ""


def next_id(key):
    state[key] += 1
    return str(state[key])


def response(t, error=""):
    approved = not error
    r = dict(RefNum=t["ref"], BatchRefNum=str(state["batch"]), BatchNum=str(state["seq"]),
             ResultCode="A" if approved else "D", Error=error, AuthCode=t["auth"] if approved else "")
    if approved:
        card = t.get("card")
        if card:
            street, zipc = bool(card["street"]), bool(card["zip"])
            r["AvsResultCode"], r["AvsResult"] = {
                (True, True): ("YYY", "Address: Match & 5 Digit Zip: Match"),
                (False, True): ("NYZ", "Address: No Match & 5 Digit Zip: Match"),
                (True, False): ("YNA", "Address: Match & 5 Digit Zip: No Match"),
                (False, False): ("XXU", "Address Information not verified")}[(street, zipc)]
            r["CardCodeResultCode"], r["CardCodeResult"] = ("M", "Match") if card["cvv"] else ("P", "Not Processed")
    return obj("TransactionResponse", **r)


def run(kind, details, card=None, check=None, holder="", auth=None):
    """Records a new transaction of kind (Sale, Auth Only, Credit, Check Sale, Check Credit) and answers it."""
    amount = num(part(details, "Amount"))
    error = ""
    if amount <= 0:
        error = "Amount must be greater than 0."
    elif card is not None:
        error = card_error(card)
    elif check is not None:
        error = check_error(check)
    else:
        error = "No payment data."
    if not error and auth == "":
        error = "Authorization code required."
    ref = next_id("ref")
    t = {"ref": ref, "kind": kind, "amount": amount, "tip": num(part(details, "Tip")), "card": card,
         "check": check, "holder": holder or (card or {}).get("holder", ""), "approved": not error,
         "voided": False, "batch": state["batch"], "date": datetime.date.today(),
         "invoice": part(details, "Invoice"), "clerk": part(details, "Clerk"),
         "auth": auth or "%06d" % (int(hashlib.md5(ref.encode()).hexdigest()[:8], 16) % 1000000)}
    trans[ref] = t
    return response(t, error)


def known(ref):
    t = trans.get(ref)
    if t is None or not t["approved"]:
        raise Fault("Transaction not found.")
    return t


def payment(x):
    """The CreditCardData and CheckData members (numbers masked) of a transaction or payment method."""
    card, check = x["card"], x["check"]
    return dict(CreditCardData=card and obj("CreditCardData", CardType=card["type"],
                                            CardNumber=mask(card["pan"]), CardExpiration=card["exp"]),
                CheckData=check and obj("CheckData", Account=mask(check["account"]),
                                        Routing=check["routing"], AccountType=check["type"]))


def transaction_object(t):
    return obj("TransactionObject", TransactionType=t["kind"], AccountHolder=t["holder"],
               Details=obj("TransactionDetail", Invoice=t["invoice"], Clerk=t["clerk"],
                           Amount=t["amount"], Tip=t["tip"]), **payment(t))


def method_object(m):
    return obj("PaymentMethod", MethodID=m["id"], MethodName=m["name"], SecondarySort=m["sort"], **payment(m))


def customer(num_, account):
    """A customer of the account (source key) that asks; another account's customers are not found."""
    c = customers.get(num_)
    if c is None or c["account"] != account:
        raise Fault("Customer not found.")
    return c


def find_method(m_id, account):
    for c in customers.values():
        for m in c["methods"]:
            if m["id"] == m_id and c["account"] == account:
                return c, m
    raise Fault("Payment method not found.")


def new_method(pm, sort):
    cc, ck = part(pm, "CreditCardData"), part(pm, "CheckData")
    card = card_from(cc) if part(cc, "CardNumber") else None
    check = check_from(ck) if part(ck, "Account") else None
    error = card_error(card) if card else check_error(check) if check else "No payment data."
    if error:
        raise Fault(error)
    return {"id": next_id("method"), "name": part(pm, "MethodName"), "sort": sort, "card": card, "check": check}


def parse_date(s):
    for f in ("%Y-%m-%d", "%m/%d/%Y", "%m/%d/%y", "%Y%m%d"):
        try:
            return datetime.datetime.strptime(s, f).date()
        except ValueError:
            pass
    raise Fault("Invalid date: %s" % s)


def batch_totals():
    live = [t for t in trans.values() if t["approved"] and not t["voided"] and t["batch"] == state["batch"]]
    sales = [t["amount"] for t in live if t["kind"] == "Sale"]
    credits = [t["amount"] for t in live if t["kind"] == "Credit"]
    return sales, credits


def check_token(tok):
    for key, pin in zip(args.key, args.pin):
        if part(tok, "SourceKey") == key:
            h = hashlib.md5((key + part(tok, "PinHash", "Seed") + pin).encode("utf-8")).hexdigest()
            if part(tok, "PinHash", "HashValue").lower() != h:
                raise Fault("Invalid pin hash.")
            return key
    raise Fault("Invalid source key.")


def call(name, p):
    account = check_token(p.get("Token"))
    if name in ("runSale", "runAuthOnly", "runCredit", "postAuth"):
        req = p.get("Params")
        kind = {"runAuthOnly": "Auth Only", "runCredit": "Credit"}.get(name, "Sale")
        auth = part(req, "AuthCode") if name == "postAuth" else None
        return run(kind, part(req, "Details"), card=card_from(part(req, "CreditCardData")),
                   holder=part(req, "AccountHolder"), auth=auth)
    if name in ("runCheckSale", "runCheckCredit"):
        req = p.get("Params")
        return run("Check Sale" if name == "runCheckSale" else "Check Credit", part(req, "Details"),
                   check=check_from(part(req, "CheckData")), holder=part(req, "AccountHolder"))
    if name in ("runQuickSale", "runQuickCredit"):
        t = known(p.get("RefNum"))
        if not t["card"]:
            raise Fault("Transaction has no card data.")
        kind = "Credit" if name == "runQuickCredit" else "Auth Only" if p.get("AuthOnly") == "true" else "Sale"
        return run(kind, p.get("Details"), card=t["card"], holder=t["holder"])
    if name in ("captureTransaction", "runTransaction"):
        ref = p.get("RefNum") if name == "captureTransaction" else part(p, "Params", "RefNum")
        if name == "runTransaction" and part(p, "Params", "Command").lower() != "capture":
            raise Fault("Unsupported command.")
        t = known(ref)
        if t["voided"]:
            raise Fault("Transaction has been voided.")
        details = part(p, "Params", "Details")
        amount = num(p.get("Amount")) if name == "captureTransaction" else num(part(details, "Amount"))
        if name == "captureTransaction" and t["kind"] != "Auth Only":
            raise Fault("Transaction is not an authorization.")
        if t["kind"] not in ("Sale", "Auth Only"):
            raise Fault("Only sales and authorizations can be captured.")
        if amount <= 0:
            return response(t, "Amount must be greater than 0.")
        t.update(kind="Sale", amount=amount, batch=state["batch"])
        if name == "runTransaction":
            t["tip"] = num(part(details, "Tip"))
        return response(t)
    if name == "voidTransaction":
        t = known(p.get("RefNum"))
        if t["voided"]:
            raise Fault("Transaction has already been voided.")
        t["voided"] = True
        return True
    if name == "getTransaction":
        return transaction_object(known(p.get("RefNum")))
    if name in ("getBatchStatus", "closeBatch"):
        if p.get("BatchRefNum") not in ("0", str(state["batch"])):
            raise Fault("Batch not found.")
        if name == "closeBatch":
            state["batch"] += 1
            state["seq"] += 1
            return True
        sales, credits = batch_totals()
        return obj("BatchStatus", BatchRefNum=str(state["batch"]), Sequence=str(state["seq"]),
                   SalesCount=str(len(sales)), SalesAmount=float(sum(sales)),
                   CreditsCount=str(len(credits)), CreditsAmount=float(sum(credits)))
    if name == "getAccountDetails":
        return obj("AccountDetails", CreditCardPlatform="Stand-in", Industry="Retail",
                   CheckPlatform="Stand-in ACH")
    if name == "getTransactionReport":
        start, end = parse_date(p.get("StartDate")), parse_date(p.get("EndDate"))
        sep = "\t" if p.get("Format", "").lower() == "tab" else ","
        lines = [sep.join(("RefNum", "Date", "Type", "Status", "Account", "Amount", "Tip", "AuthCode",
                           "Invoice"))]
        for t in trans.values():
            if start <= t["date"] <= end:
                status = "Voided" if t["voided"] else "Approved" if t["approved"] else "Declined"
                acct = mask((t["card"] or {}).get("pan") or (t["check"] or {}).get("account"))
                lines.append(sep.join((t["ref"], t["date"].isoformat(), t["kind"], status, acct,
                                       "%.2f" % t["amount"], "%.2f" % t["tip"], t["auth"] if t["approved"] else "",
                                       t["invoice"])))
        return base64.b64encode(("\r\n".join(lines) + "\r\n").encode("ascii")).decode()
    if name == "searchTransactionsCount":
        tests = []
        for s in p.get("Search") or []:
            if part(s, "Field").lower() != "created":
                raise Fault("Unknown search field: %s" % part(s, "Field"))
            op, d = part(s, "Type").lower(), parse_date(part(s, "Value"))
            ops = {"gt": lambda x, d=d: x > d, "lt": lambda x, d=d: x < d, "gte": lambda x, d=d: x >= d,
                   "lte": lambda x, d=d: x <= d, "eq": lambda x, d=d: x == d}
            if op not in ops:
                raise Fault("Unknown search type: %s" % op)
            tests.append(ops[op])
        join = all if p.get("MatchAll") == "true" else any
        hits = [t for t in trans.values() if t["approved"] and not t["voided"]
                and (not tests or join(f(t["date"]) for f in tests))]
        return obj("TransactionSearchResult",
                   SalesAmount=F32(sum(t["amount"] for t in hits if t["kind"] in ("Sale", "Check Sale"))),
                   CreditsAmount=F32(sum(t["amount"] for t in hits if t["kind"] in ("Credit", "Check Credit"))))
    if name in ("addCustomer", "updateCustomer"):
        data = p.get("CustomerData") or {}
        c = customer(p.get("CustNum"), account) if name == "updateCustomer" else {"methods": [], "account": account}
        c.update(id=part(data, "CustomerID"), enabled=part(data, "Enabled") == "true",
                 schedule=part(data, "Schedule"), next=part(data, "Next"),
                 address={k: part(data, "BillingAddress", k) for k in ADDRESS})
        if name == "updateCustomer":
            return True
        for pm in part(data, "PaymentMethods") or []:
            c["methods"].append(new_method(pm, str(len(c["methods"]))))
        num_ = next_id("cust")
        customers[num_] = c
        return num_
    if name == "getCustomer":
        c = customer(p.get("CustNum"), account)
        return obj("CustomerObject", CustomerID=c["id"], BillingAddress=obj("Address", **c["address"]),
                   PaymentMethods=[method_object(m) for m in c["methods"]], Enabled=c["enabled"],
                   Schedule=c["schedule"], Next=c["next"])
    if name == "deleteCustomer":
        customer(p.get("CustNum"), account)
        del customers[p.get("CustNum")]
        return True
    if name == "copyCustomer":
        c = customer(p.get("CustNum"), account)
        num_ = next_id("cust")
        customers[num_] = dict(c, account=check_token(p.get("NewToken")),
                               methods=[dict(m, id=next_id("method")) for m in c["methods"]])
        return num_
    if name == "getCustomerPaymentMethods":
        return [method_object(m) for m in customer(p.get("CustNum"), account)["methods"]]
    if name == "addCustomerPaymentMethod":
        c = customer(p.get("CustNum"), account)
        default = p.get("MakeDefault") == "true" or not c["methods"]
        m = new_method(p.get("PaymentMethod"), "0" if default else str(len(c["methods"])))
        if default:
            for i, old in enumerate(c["methods"]):
                old["sort"] = str(i + 1)
        c["methods"].append(m)
        return m["id"]
    if name == "updateCustomerPaymentMethod":
        pm = p.get("PaymentMethod")
        c, m = find_method(part(pm, "MethodID"), account)
        cc, ck = part(pm, "CreditCardData"), part(pm, "CheckData")
        if m["card"] and cc:
            card = dict(m["card"], exp=re.sub(r"\D", "", part(cc, "CardExpiration")) or m["card"]["exp"])
            if re.fullmatch(r"\d+", part(cc, "CardNumber")):
                card.update(pan=part(cc, "CardNumber"), type=card_type(part(cc, "CardNumber")))
            error = card_error(card)
            if error:
                raise Fault(error)
            m["card"] = card
        if m["check"] and re.fullmatch(r"\d+", part(ck, "Account")):
            m["check"] = check_from(ck)
        m["name"] = part(pm, "MethodName") or m["name"]
        m["sort"] = part(pm, "SecondarySort") or m["sort"]
        return True
    if name == "deleteCustomerPaymentMethod":
        c = customer(p.get("CustNum"), account)
        before = len(c["methods"])
        c["methods"] = [m for m in c["methods"] if m["id"] != p.get("PaymentMethodID")]
        if len(c["methods"]) == before:
            raise Fault("Payment method not found.")
        return True
    if name == "runCustomerTransaction":
        c = customer(p.get("CustNum"), account)
        kind = {"sale": "Sale", "credit": "Credit", "authonly": "Auth Only", "check:sale": "Check Sale",
                "check": "Check Sale", "check:credit": "Check Credit"}.get(part(p, "Command").lower())
        if kind is None:
            raise Fault("Unsupported command.")
        m_id = p.get("PaymentMethodID")
        ms = sorted(c["methods"], key=lambda m: m["sort"]) if m_id in ("", "0") else \
            [m for m in c["methods"] if m["id"] == m_id]
        if not ms:
            raise Fault("Payment method not found.")
        holder = (c["address"]["FirstName"] + " " + c["address"]["LastName"]).strip()
        if kind.startswith("Check"):
            return run(kind, p.get("Details"), check=ms[0]["check"], holder=holder)
        return run(kind, p.get("Details"), card=ms[0]["card"], holder=holder)
    raise Fault("Unknown method: %s" % name)


def gift(body):
    """Answers one gift request; returns (error, balance, row fields)."""
    d = {e.tag: (e.text or "").strip() for e in ET.fromstring(body)}
    if d.get("merchantnumber") != args.gift_merchant or d.get("password") != args.gift_password:
        return "Invalid merchant number or password.", 0.0, None
    action, amount = d.get("action"), num(d.get("amount"))
    card = d.get("cardnumber", "")
    m = re.search(r"(\d{6,19})", card)
    card = m.group(1) if m else ""
    if action == "11":
        g = gifts.get(d.get("uniquetransref", ""))
        if g is None or g["voided"] or g["action"] not in ("2", "7"):
            return "Transaction not found.", cards.get(card, 0.0), None
        card, amount = g["card"], g["amount"]
        back = -amount if g["action"] == "2" else amount
        if cards[card] + back < 0:
            return "Insufficient funds.", cards[card], None
        cards[card] += back
        g["voided"] = True
    elif not card:
        return "Invalid card number.", 0.0, None
    elif action != "2" and card not in cards:
        return "Card not found.", 0.0, None
    elif action == "4":
        amount = 0.0
    elif action not in ("2", "7"):
        return "Invalid action.", cards.get(card, 0.0), None
    elif amount <= 0:
        return "Invalid amount.", cards.get(card, 0.0), None
    elif action == "7" and amount > cards.get(card, 0.0) + 1e-9:
        return "Insufficient funds.", cards.get(card, 0.0), None
    else:
        cards[card] = cards.get(card, 0.0) + (amount if action == "2" else -amount)
    number = next_id("gift")
    gifts[number] = {"card": card, "action": action, "amount": amount, "voided": False}
    return "", cards.get(card, 0.0), {"giftcardtransaction": number, "action": action, "cardnumber": card,
                                      "batch": str(state["batch"]), "request": "%.2f" % amount}


class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def answer(self, code, text, ctype):
        data = text.encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8", "replace")
        if self.path == "/cip_process_card.cgi":
            with lock:
                error, balance, row = gift(body)
            fields = {"balance": "%.2f" % balance}
            fields.update(row or {})
            rows = "".join("<%s>%s</%s>" % (k, escape(v), k) for k, v in fields.items())
            err = "<error><errormsg>%s</errormsg></error>" % escape(error) if error else ""
            return self.answer(200, "<response>%s<row>%s</row></response>" % (err, rows), "text/xml")
        if self.path != "/soap/gate/B593160A":
            return self.answer(404, "Not found", "text/plain")
        try:
            root = ET.fromstring(body)
            soap_body = next(e for e in root if e.tag.endswith("}Body"))
            ids = {e.attrib["id"]: e for e in soap_body.iter() if "id" in e.attrib}
            request = soap_body[0]
            name = request.tag.split("}")[-1]
            with lock:
                result = call(name, {c.tag.split("}")[-1]: decode(c, ids) for c in request})
            inner = "<tns:%sResponse>%s</tns:%sResponse>" % (name, encode(name + "Return", result), name)
            self.answer(200, ENVELOPE % (ENC, ' soap:encodingStyle="%s"' % ENC, inner), "text/xml; charset=utf-8")
        except (Fault, ET.ParseError, StopIteration, IndexError, KeyError) as f:
            fault = ("<soap:Fault><faultcode>soap:Server</faultcode><faultstring>%s</faultstring></soap:Fault>"
                     % escape(str(f) or "Bad request."))
            self.answer(500, ENVELOPE % (ENC, "", fault), "text/xml; charset=utf-8")


class Server(http.server.ThreadingHTTPServer):
    daemon_threads = True

    def get_request(self):
        sock, addr = self.socket.accept()
        sock.settimeout(30)
        return self.context.wrap_socket(sock, server_side=True, do_handshake_on_connect=False), addr

    def finish_request(self, request, client_address):
        try:
            request.do_handshake()
        except (ssl.SSLError, OSError) as e:
            print("handshake failed: %s" % e, file=sys.stderr)
            return
        super().finish_request(request, client_address)


def main():
    global args
    here = os.path.dirname(os.path.abspath(__file__))
    parser = argparse.ArgumentParser(description="Gateway and gift server stand-in.")
    parser.add_argument("--key", action="append", required=True, help="source key, repeatable")
    parser.add_argument("--pin", action="append", required=True, help="pin of the --key at the same place")
    parser.add_argument("--gift-merchant", default="")
    parser.add_argument("--gift-password", default="")
    parser.add_argument("--listen", action="append", help="address to listen on, repeatable")
    parser.add_argument("--port", type=int, default=443)
    parser.add_argument("--cert", default=os.path.join(here, "certs", "server.crt"))
    parser.add_argument("--certkey", default=os.path.join(here, "certs", "server.key"))
    args = parser.parse_args()
    if len(args.key) != len(args.pin):
        parser.error("give one --pin per --key")
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(args.cert, args.certkey)
    for address in args.listen or sorted(set(HOSTS.values())):
        s = Server((address, args.port), Handler)
        s.context = context
        threading.Thread(target=s.serve_forever, daemon=True).start()
    print("ready", flush=True)
    try:
        threading.Event().wait()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
