"""Stand-in for the flight recorder's FTP server, a device that can't be had here.

Serves FOLDER as the device's root to anonymous users with list, read and delete rights on
127.0.0.1:PORT. A file usb_mounted in FOLDER tells that USB storage is plugged; FOLDER/usb is
the storage. Run it with Debian's python3, which has python3-pyftpdlib:

    /usr/bin/python3 stubs/ftpdevice.py FOLDER PORT
"""
import sys

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class DeviceHandler(FTPHandler):
    """Lists local times and answers SIZE in ASCII mode too, as the device does."""

    use_gmt_times = False

    def ftp_SIZE(self, path):
        transferType, self._current_type = self._current_type, "i"
        try:
            return FTPHandler.ftp_SIZE(self, path)
        finally:
            self._current_type = transferType


def main():
    folder, port = sys.argv[1], int(sys.argv[2])
    authorizer = DummyAuthorizer()
    authorizer.add_anonymous(folder, perm="elrd")
    DeviceHandler.authorizer = authorizer
    FTPServer(("127.0.0.1", port), DeviceHandler).serve_forever()


if __name__ == "__main__":
    main()
