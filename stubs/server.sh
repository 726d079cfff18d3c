#!/usr/bin/env bash
# Stand-in for the client's server, another program that this project doesn't hold:
# listens on 127.0.0.1 port 4444 and sends each line it receives back to its sender, through socat.
exec socat TCP-LISTEN:4444,bind=127.0.0.1,reuseaddr,fork PIPE
