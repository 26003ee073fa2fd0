# Stand-in for the maker's web services (resource groups and sign-in, app registration, app policy) that the
# licence code (src/SoftwareLock) calls: local HTTP answering SOAP 1.1 as the generated WCF clients send it
# (basicHttpBinding). Sign-in, the app owner's registrations, the resource groups and the product's app versions
# come from a JSON data file that a test or a try writes; the registration number is always refused (empty).
# Usage: python3 services_server.py DATA_FILE [--port N]   (port 8733 unless given)
#
# DATA_FILE (read again on every request; a missing file is empty data):
# {"owners": [{"UserName": "", "Password": "", "CredentialID": "<guid>",
#              "AppRegistrations": [{"SerialNumber": "", "ApplicationID": ""}]}],
#  "apps": [{"ProductID": "<guid>", "AppID": "", "Rent": false,
#            "NativeLocks": [{"LockID": ""}]}],
#  "resourceGroups": [{"SerialNumber": "", "DeviceID": "", "ApplicationID": "", "CloudSQLConnectionString": ""}]}
import json
import sys
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
CONTRACTS = "http://schemas.datacontract.org/2004/07/ZaldavexAppStore"
NIL_GUID = "00000000-0000-0000-0000-000000000000"

# The members of each data contract that the suite reads, in the order the serializer expects (ordinal).
MEMBERS = {
    "AppInfo": ["AppID", "NativeLocks", "Rent"],
    "NativeLock": ["LockID"],
    "AppOwnerEntry": ["AppRegistrations"],
    "AppRegistrationEntry": ["ApplicationID", "SerialNumber"],
    "ResourceGroupEntry": ["CloudSQLConnectionString"],
}
ITEM = {"NativeLocks": "NativeLock", "AppRegistrations": "AppRegistrationEntry"}


def value_xml(value):
    if isinstance(value, bool):
        return "true" if value else "false"
    return escape(str(value))


def contract_xml(name, entry):
    """The members of one data contract (prefix a: is the contracts' namespace)."""
    out = []
    for member in MEMBERS[name]:
        if member not in entry:
            continue
        value = entry[member]
        if member in ITEM:
            items = "".join("<a:%s>%s</a:%s>" % (ITEM[member], contract_xml(ITEM[member], item), ITEM[member])
                            for item in value or [])
            out.append("<a:%s>%s</a:%s>" % (member, items, member))
        else:
            out.append("<a:%s>%s</a:%s>" % (member, value_xml(value), member))
    return "".join(out)


def result_xml(operation, result):
    """The <operation>Result element: a plain value, a contract (name, entry) or a list of contracts (name, [entries])."""
    tag = operation + "Result"
    if result is None:
        return '<%s i:nil="true" xmlns:i="http://www.w3.org/2001/XMLSchema-instance"/>' % tag
    head = '<%s xmlns:a="%s" xmlns:i="http://www.w3.org/2001/XMLSchema-instance">' % (tag, CONTRACTS)
    if isinstance(result, tuple):
        name, entries = result
        if isinstance(entries, list):
            body = "".join("<a:%s>%s</a:%s>" % (name, contract_xml(name, e), name) for e in entries)
        else:
            body = contract_xml(name, entries)
        return head + body + "</%s>" % tag
    return "<%s>%s</%s>" % (tag, value_xml(result), tag)


def same(a, b):
    return str(a or "").strip("{}").lower() == str(b or "").strip("{}").lower()


def answer(operation, args, data):
    """The result of one operation from the data; KeyError for an operation this stand-in does not serve."""
    if operation == "Login":
        for owner in data.get("owners", []):
            if owner.get("UserName") == args.get("userName") and owner.get("Password") == args.get("password"):
                return owner.get("CredentialID", NIL_GUID)
        return NIL_GUID
    if operation == "GetAppOwnerData":
        for owner in data.get("owners", []):
            if same(owner.get("CredentialID"), args.get("credentialID")):
                return ("AppOwnerEntry", owner)
        return None
    if operation in ("GetResourceGroups", "GetAssignedResourceGroups"):
        groups = [g for g in data.get("resourceGroups", [])
                  if g.get("SerialNumber") == args.get("serialNumber") and g.get("DeviceID") == args.get("deviceID")
                  and (operation == "GetResourceGroups" or g.get("ApplicationID") == args.get("applicationID"))]
        if operation == "GetResourceGroups":
            return ("ResourceGroupEntry", groups)
        return ("ResourceGroupEntry", groups[0]) if groups else None
    if operation == "GetAppVersions":
        return ("AppInfo", [a for a in data.get("apps", []) if same(a.get("ProductID"), args.get("productID"))])
    if operation == "GetRegistrationNumber":
        return ""  # the licence server's answer: always refused
    raise KeyError(operation)


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    data_file = None

    def do_POST(self):
        request = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        try:
            call = ET.fromstring(request).find("{%s}Body" % SOAP)[0]
            operation = call.tag.split("}")[-1]
            args = {child.tag.split("}")[-1]: child.text or "" for child in call}
            try:
                with open(self.data_file, encoding="utf-8") as f:
                    data = json.load(f)
            except FileNotFoundError:
                data = {}
            body = '<%sResponse xmlns="http://tempuri.org/">%s</%sResponse>' % (
                operation, result_xml(operation, answer(operation, args, data)), operation)
            status = 200
        except Exception as error:  # a fault the WCF client raises as a FaultException
            body = ("<s:Fault><faultcode>s:Client</faultcode><faultstring>%s</faultstring></s:Fault>"
                    % escape("not served: %r" % (error,)))
            status = 500
        reply = ('<s:Envelope xmlns:s="%s"><s:Body>%s</s:Body></s:Envelope>' % (SOAP, body)).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)

    def log_message(self, format, *args):
        pass


def main():
    args = sys.argv[1:]
    port = 8733
    if "--port" in args:
        i = args.index("--port")
        port = int(args[i + 1])
        del args[i:i + 2]
    if len(args) != 1:
        sys.exit("usage: services_server.py DATA_FILE [--port N]")
    Handler.data_file = args[0]
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()


if __name__ == "__main__":
    main()
